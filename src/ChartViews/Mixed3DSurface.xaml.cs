/*
 * Shows a 3D surface chart whose series reads points from a SeriesPoint3DStorage held in
 * _DataStorage. The constructor binds that storage to series3D1, and AddPoint appends to whichever
 * storage is bound at the time. ResetPoints replaces the storage with an empty one, so points
 * added afterwards start a new surface. ApplyGradient sets a colour fill from three thresholds,
 * and ApplyLogScale switches each horizontal axis between linear and logarithmic from the given
 * settings.
 */
using DevExpress.Xpf.Charts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ChartViews
{
    /// <summary>
    /// Interaction logic for Mixed3DSurface.xaml
    /// </summary>
    public sealed partial class SurfaceChartView : UserControl
    {
        SeriesPoint3DStorage _DataStorage;
        public ChartOptions Options;
        public SurfaceChartView()
        {
            InitializeComponent();
            _DataStorage = new SeriesPoint3DStorage();
            series3D1.PointSource = _DataStorage;
        }
        public void AddPoint(double X, double Y, double Z)
        {
            SeriesPoint3D pt = new SeriesPoint3D(X, Y, Z);
            _DataStorage.Points.Add(pt);
        }
        public void ResetPoints()
        {
            // The old storage is detached before the fresh one is attached, so the series no
            // longer points at the discarded points.
            series3D1.PointSource = null;
            _DataStorage = new SeriesPoint3DStorage();
            series3D1.PointSource = _DataStorage;
        }
        public void ApplyGradient(double Low, double Mid, double High)
        {
            // A High of zero or less removes the gradient, leaving the series with no fill style.
            if (High > 0)
            {
                SurfaceSeries.FillStyle = gradientFillStyle1;
                // Clearing first keeps repeated calls from piling up stops; for Low 0, Mid 10 and
                // High 20 the stops are red 0, yellow 5, green 10, yellow 15 and red 20.
                gradientFillStyle1.ColorStops.Clear();
                gradientFillStyle1.ColorStops.Add(new ColorStop(Colors.Red, Low));
                gradientFillStyle1.ColorStops.Add(new ColorStop(Colors.Yellow, (Low + Mid) / 2));
                gradientFillStyle1.ColorStops.Add(new ColorStop(Colors.Green, Mid));
                gradientFillStyle1.ColorStops.Add(new ColorStop(Colors.Yellow, (Mid + High) / 2));
                gradientFillStyle1.ColorStops.Add(new ColorStop(Colors.Red, High));


            }
            else
                SurfaceSeries.FillStyle = null;
        }
        public void ApplyLogScale(ScaleSettings settings)
        {


            // The x axis is logarithmic only when acit reports a logarithmic sweep; any other
            // sweep type makes it linear.
            xAxis3D.Logarithmic = (settings.acit() == LibSlammer.SweepType.Logarithmic) ? true : false;
            yAxis3D.Logarithmic = (settings.acir() == LibSlammer.SweepType.Logarithmic) ? true : false;

        }


    }
}
