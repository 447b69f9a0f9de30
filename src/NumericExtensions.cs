internal static class NumericExtensions {
    public static double Clamp(this double value, double min, double max) {
        // Written as a negated comparison so that NaN, which fails every comparison, returns min.
        if (!(value >= min))
            return min;
        return value > max ? max : value;
    }

    public static int RoundToInt(this double d) {
        // Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3.
        return d < 0 ? (int)(d - 0.5) : (int)(d + 0.5);
    }
}
