/*
 * 種別の定義
 * CharDataの中ではSystem.Typeより優先される
 */
public class Type
{
    //状態異常をかけた結果（battleManagerの結果番号と同じ）
    public enum STATUS
    {
        /// <summary>
        /// These numbers must match battleManager's result numbers, so don't renumber them.
        /// </summary>
        SUCCESS = 2,    //かかった
        DEATH = 3,      //倒した
    }
}
