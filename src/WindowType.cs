/// <summary>
/// Thirteen window functions; Rectangular is value zero and the default.
/// </summary>
internal enum WindowType
{
	Rectangular,
	Triangular,
	Hamming,
	Blackman,
	Hann,
	Gaussian,
	Kaiser,
	Kbd,
	BartlettHann,
	Lanczos,
	PowerOfSine,
	Flattop,
	Liftering
}
