using System.ComponentModel;
using UnitsNet;
using CalbeRen;

namespace CalbeRen
{
    class RatioObject
    {
        private Ratio _Ratio;

        public RatioObject()
        {
            Ratio = Ratio.Zero;
        }
        public RatioObject(Ratio Value)
        {
            Ratio = Value;
        }

        [TypeConverter(typeof(RatioConverter))]
        public Ratio Ratio
        {
            get
            {
                return _Ratio;
            }
            set
            {
                _Ratio = value;
            }
        }
        public static implicit operator RatioObject(Ratio Value)
        {
            return new RatioObject(Value);
        }
        public static implicit operator Ratio(RatioObject Value)
        {
            return Value.Ratio;
        }

        public override string ToString()
        {
            return Ratio.ToString();
        }
    }
}
