/// <summary>
/// Something that has life and can be hurt by a bullet's splash.
/// </summary>
public interface ILife {
	void applySplashDamage(OS_Bullet b);
}
