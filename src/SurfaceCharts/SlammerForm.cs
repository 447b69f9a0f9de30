/*
 * Drives a DevExpress 3D surface chart. Points are appended to a SeriesPoint3DStorage bound to the
 * series, and ResetPointSource replaces that storage with an empty one. ApplyColorScale builds a
 * red, yellow, green, yellow, red gradient centred on a target between two limits.
 * ApplyLogarithmicAxes sets the axis scales from sweep settings.
 */
namespace SurfaceCharts {

	// 3D Surface Graph 
	public sealed partial class SurfaceChartView : System.Windows.Controls.UserControl {

		private DevExpress.Xpf.Charts.SeriesPoint3DStorage pointStorage;

		public ChartViewModel ViewModel;

		public SurfaceChartView() {
			this.InitializeComponent();
			this.pointStorage = new DevExpress.Xpf.Charts.SeriesPoint3DStorage();
			// AddPoint writes to the storage held in pointStorage, so the series must stay bound
			// to that same instance.
			this.Series.PointSource = this.pointStorage;
		}

		public void AddPoint(double x, double y, double z) {
			DevExpress.Xpf.Charts.SeriesPoint3D point = new DevExpress.Xpf.Charts.SeriesPoint3D(x, y, z);
			this.pointStorage.Points.Add(point);
		}

		public void ResetPointSource() {
			// The series is detached first, then bound to a new empty storage, so later AddPoint
			// calls go only to the new one.
			this.Series.PointSource = null;
			this.pointStorage = new DevExpress.Xpf.Charts.SeriesPoint3DStorage();
			this.Series.PointSource = this.pointStorage;
		}

		public void ApplyColorScale(double lowerLimit, double target, double upperLimit) {
			// A zero, negative or NaN upper limit clears the fill style and leaves the existing
			// color stops in place.
			if (!(upperLimit > 0.0)) {
				this.SurfaceView.FillStyle = null;
				return;
			}
			this.SurfaceView.FillStyle = this.GradientFill;
			this.GradientFill.ColorStops.Clear();
			this.GradientFill.ColorStops.Add(new DevExpress.Xpf.Charts.ColorStop(System.Windows.Media.Colors.Red, lowerLimit));
			// Yellow sits halfway between each limit and the target. For example, limits 0 and 10
			// with target 4 give red at 0, yellow at 2, green at 4, yellow at 7 and red at 10.
			this.GradientFill.ColorStops.Add(new DevExpress.Xpf.Charts.ColorStop(System.Windows.Media.Colors.Yellow, (lowerLimit + target) / 2.0));
			this.GradientFill.ColorStops.Add(new DevExpress.Xpf.Charts.ColorStop(System.Windows.Media.Colors.Green, target));
			this.GradientFill.ColorStops.Add(new DevExpress.Xpf.Charts.ColorStop(System.Windows.Media.Colors.Yellow, (target + upperLimit) / 2.0));
			this.GradientFill.ColorStops.Add(new DevExpress.Xpf.Charts.ColorStop(System.Windows.Media.Colors.Red, upperLimit));
		}

		public void ApplyLogarithmicAxes(SweepSettings settings) {
			// Each axis is logarithmic only when its sweep type is Logarithmic; any other type
			// switches it back to linear.
			this.XAxis.Logarithmic = settings.fly() == LibSlammer.SweepType.Logarithmic;
			this.YAxis.Logarithmic = settings.flw() == LibSlammer.SweepType.Logarithmic;
		}
	}

	// Axis label formatter showing values in thousands
	public sealed class ThousandsAxisLabelFormatter : DevExpress.Xpf.Charts.IAxisLabelFormatter, DevExpress.Charts.Native.IAxisLabelFormatterCore {
		public string GetAxisLabelText(object axisValue) {
			// The value is unboxed as a double and divided by 1000, so 2500 shows as 2.5 followed
			// by the resource suffix. Convert.ToString uses the current culture's decimal
			// separator.
			string labelText = System.Convert.ToString((double)axisValue / 1000.0) + StringResources.yup(656046115);
			return labelText;
		}
	}
}
