/// <summary>
/// 行動順の並べ替えに使う一人分の記録です。
/// </summary>
public class Sort
{
    public bool Player { get; }   //味方ならtrue、敵ならfalse
    public int Agi { get; }
    public int Number { get; }    //パーティまたは敵の番号

    /// <summary>
    /// The properties are get-only, so only this constructor sets them and a record never changes
    /// afterwards.
    /// </summary>
    public Sort(bool player, int agi, int number)
    {
        Player = player;
        Agi = agi;
        Number = number;
    }
}
