/// <summary>
/// Easing modes; Linear is value zero, so default(EasingType) is Linear.
/// </summary>
internal enum EasingType
{
	Linear,
	Accleration,
	Deceleration,
	EaseInEaseOut
}
