/// <summary>
/// 武器の種類。Touteki は投てき武器。
/// </summary>
public enum WeaponKind
{
    Swowd,
    Ax,
    Katana,
    Rod,
    Bow,
    Touteki,
}
