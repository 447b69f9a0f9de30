internal sealed class DampedSystem : BaseFilter
{
	private double frequency;

	private double damping;

	public DampedSystem(double dt, int order, double alpha = 0.1)
		: base(CreateTransferFunction(dt, order, alpha))
	{
		SetFrequency(dt);
		SetDamping(alpha);
	}

	public double GetFrequency()
	{
		return frequency;
	}

	private void SetFrequency(double dt)
	{
		frequency = dt;
	}

	public double GetDamping()
	{
		return damping;
	}

	private void SetDamping(double alpha)
	{
		damping = alpha;
	}

	public int GetOrder()
	{
		return base.Coefficients.Length - 1;
	}

	private static TransferFunction CreateTransferFunction(double dt, int order, double alpha)
	{
		return FilterFactory.Create(dt, FilterDesign2.ComputeChebyshevPoles(order, alpha), null);
	}

	public void Update(double dt, double alpha)
	{
		SetFrequency(dt);
		SetDamping(alpha);
		SetTransferFunction(CreateTransferFunction(dt, Coefficients.Length - 1, alpha));
	}
}
