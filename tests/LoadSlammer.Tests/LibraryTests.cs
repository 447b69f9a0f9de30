using Xunit;

public class LibraryTests
{
	[Fact]
	public void StandardDeviationUsesSampleDivisor()
	{
		Assert.Equal(1.4142, new[] { 2.0, 4.0 }.StandardDeviation(v => v), 4);
		Assert.Equal(0.0, new[] { 5.0 }.StandardDeviation(v => v));
	}
}
