using System.ComponentModel;

using UnitsNet;

/// <summary>
/// Whenever the designer assigns a site, it is registered with SiteHelper as well as stored in the
/// base.
/// </summary>
public sealed class FrequencyComponent : QuantitySlider<Frequency> {
    public override ISite Site {
        get => base.Site;
        set {
            base.Site = value;
            SiteHelper.Register(value);
        }
    }
}

/// <summary>
/// Handles the site the same way as FrequencyComponent.
/// </summary>
public sealed class ElectricCurrentComponent : QuantitySlider<ElectricCurrent> {
    public override ISite Site {
        get => base.Site;
        set {
            base.Site = value;
            SiteHelper.Register(value);
        }
    }
}
