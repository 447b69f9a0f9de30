/*
 * Wraps one transform object, fetched from TransformFactory on every call, behind overloads for
 * single- and double-precision complex arrays, split real and imaginary arrays, real-only buffers,
 * N-dimensional arrays and matrices. The transform overloads work in place, so the caller's array
 * or the matrix's storage ends up holding the result. An FftDirection value becomes a call to the
 * transform's forward or inverse routine with one FftOptions scaling mode, and that mapping
 * differs between the Forward and Inverse families. Split-array and 2D overloads reshape their
 * input and defer to the complex or N-dimensional overloads, while FrequencyBins gives each output
 * position's frequency.
 */
using System;

internal static class FourierFunctions
{
    public static void Forward(MathNet.Numerics.Complex32[] samples)
    {
        // With no FftDirection given, this matches the default branch of the option-taking
        // overload below: the forward routine with symmetric scaling. The local only aliases the
        // caller's array, so whatever the transform writes lands there.
        var transform = TransformFactory.GetTransform();
        MathNet.Numerics.Complex32[] data = samples;
        transform.Forward(data, FftOptions.SymmetricScaling);
    }

    public static void Forward(System.Numerics.Complex[] samples)
    {
        var transform = TransformFactory.GetTransform();
        System.Numerics.Complex[] data = samples;
        transform.Forward(data, FftOptions.SymmetricScaling);
    }

    public static void Forward(MathNet.Numerics.Complex32[] samples, FftDirection options)
    {
        // Matching is by exact value, unlike the bitwise test in RealForward, so a value equal to
        // no listed member falls to the default. AsymmetricScaling and NoScaling both run the
        // forward routine unscaled. InverseExponent, Matlab and NumericalRecipes call the
        // transform's inverse routine instead, and only InverseExponent scales it.
        switch (options)
        {
            case FftDirection.AsymmetricScaling:
            case FftDirection.NoScaling:
                TransformFactory.GetTransform().Forward(samples, FftOptions.NoScaling);
                break;
            case FftDirection.InverseExponent:
                TransformFactory.GetTransform().Inverse(samples, FftOptions.SymmetricScaling);
                break;
            case FftDirection.Matlab:
            case FftDirection.NumericalRecipes:
                TransformFactory.GetTransform().Inverse(samples, FftOptions.NoScaling);
                break;
            default:
                TransformFactory.GetTransform().Forward(samples, FftOptions.SymmetricScaling);
                break;
        }
    }

    /// <summary>
    /// Same branch for each value as the single-precision overload above, so the two must be
    /// changed together.
    /// </summary>
    public static void Forward(System.Numerics.Complex[] samples, FftDirection options)
    {
        switch (options)
        {
            case FftDirection.AsymmetricScaling:
            case FftDirection.NoScaling:
                TransformFactory.GetTransform().Forward(samples, FftOptions.NoScaling);
                break;
            case FftDirection.InverseExponent:
                TransformFactory.GetTransform().Inverse(samples, FftOptions.SymmetricScaling);
                break;
            case FftDirection.Matlab:
            case FftDirection.NumericalRecipes:
                TransformFactory.GetTransform().Inverse(samples, FftOptions.NoScaling);
                break;
            default:
                TransformFactory.GetTransform().Forward(samples, FftOptions.SymmetricScaling);
                break;
        }
    }

    /// <summary>
    /// Both arrays must have the same length, otherwise an ArgumentException with a resolved
    /// message is thrown before anything is written. The values are packed into a temporary
    /// Complex32 array and transformed through the complex overload with the same options. They are
    /// then copied back, so the inputs are overwritten with the result. Empty arrays pass the
    /// length check.
    /// </summary>
    public static void Forward(float[] real, float[] imaginary, FftDirection options)
    {
        if (real.Length != imaginary.Length)
            throw new ArgumentException(StringResolver.GetString(
                -1079724819)
            );

        var combined = new MathNet.Numerics.Complex32[real.Length];
        for (var index = 0; index < combined.Length; index++)
            combined[index] = new MathNet.Numerics.Complex32(real[index], imaginary[index]);

        Forward(combined, options);

        // combined is a separate buffer, so without this loop the caller would see its input
        // unchanged.
        for (var position = 0; position < combined.Length; position++)
        {
            real[position] = combined[position].GetReal();
            imaginary[position] = combined[position].GetImaginary();
        }
    }

    /// <summary>
    /// Double-precision twin of the float version, going through System.Numerics.Complex and the
    /// double complex overload.
    /// </summary>
    public static void Forward(double[] real, double[] imaginary, FftDirection options)
    {
        if (real.Length != imaginary.Length)
            throw new ArgumentException(StringResolver.GetString(
                -1079724819)
            );
        var combined = new System.Numerics.Complex[real.Length];
        for (var index = 0; index < combined.Length; index++)
            combined[index] = new System.Numerics.Complex(real[index], imaginary[index]);

        Forward(combined, options);

        for (var position = 0; position < combined.Length; position++)
        {
            real[position] = combined[position].Real;
            imaginary[position] = combined[position].Imaginary;
        }
    }

    /// <summary>
    /// Transforms count real values held in data in place through the transform's real-input
    /// routine. Scaling is either none or symmetric, and an inverse-exponent request is refused.
    /// </summary>
    public static void RealForward(float[] data, int count, FftDirection options)
    {
        // required is count + 2 for even count and count + 1 for odd, which equals 2 * (count / 2
        // + 1) in integer division. Count 8 needs 10 slots and count 7 needs 8. A shorter buffer
        // raises ArgumentException, and the required length is formatted into the resolved
        // message.
        var required = NumberMath.IsEven(count) ? count + 2 : count + 1;
        if (data.Length < required)
            throw new ArgumentException(string.Format(
                StringResolver.GetString(
                    -1079723233),
                required
            ));

        // Tested as a flag, so any value whose bits include those of InverseExponent gets
        // NotSupportedException, and only after the length check has passed.
        if ((options & FftDirection.InverseExponent) == FftDirection.InverseExponent)
            throw new NotSupportedException();

        // AsymmetricScaling and NoScaling leave the forward side unscaled, matching the complex
        // Forward overloads. Every other value that gets past the flag test uses symmetric
        // scaling.
        if (options == FftDirection.AsymmetricScaling || options == FftDirection.NoScaling)
        {
            TransformFactory.GetTransform().ForwardReal(data, count, FftOptions.NoScaling);
        }
        else
        {
            TransformFactory.GetTransform().ForwardReal(data, count, FftOptions.SymmetricScaling);
        }
    }

    /// <summary>
    /// Double-precision twin of the float RealForward, with the same size rule and option handling.
    /// </summary>
    public static void RealForward(double[] data, int count, FftDirection options)
    {
        var required = NumberMath.IsEven(count) ? count + 2 : count + 1;
        if (data.Length < required)
            throw new ArgumentException(string.Format(
                StringResolver.GetString(
                    -1079723233),
                required
            ));

        if ((options & FftDirection.InverseExponent) == FftDirection.InverseExponent)
            throw new NotSupportedException();

        if (options == FftDirection.AsymmetricScaling || options == FftDirection.NoScaling)
        {
            TransformFactory.GetTransform().ForwardReal(data, count, FftOptions.NoScaling);
        }
        else
        {
            TransformFactory.GetTransform().ForwardReal(data, count, FftOptions.SymmetricScaling);
        }
    }

    /// <summary>
    /// Same branch for each value as the one-dimensional Forward, but through the transform's
    /// permuted routines, which also receive the dimensions array.
    /// </summary>
    public static void ForwardND(MathNet.Numerics.Complex32[] samples, int[] dimensions, FftDirection options)
    {
        switch (options)
        {
            case FftDirection.AsymmetricScaling:
            case FftDirection.NoScaling:
                TransformFactory.GetTransform().ForwardPermuted(samples, dimensions, FftOptions.NoScaling);
                break;
            case FftDirection.InverseExponent:
                TransformFactory.GetTransform().InversePermuted(samples, dimensions, FftOptions.SymmetricScaling);
                break;
            case FftDirection.Matlab:
            case FftDirection.NumericalRecipes:
                TransformFactory.GetTransform().InversePermuted(samples, dimensions, FftOptions.NoScaling);
                break;
            default:
                TransformFactory.GetTransform().ForwardPermuted(samples, dimensions, FftOptions.SymmetricScaling);
                break;
        }
    }

    /// <summary>
    /// Double-precision counterpart; keep its branches identical to the overload above.
    /// </summary>
    public static void ForwardND(System.Numerics.Complex[] samples, int[] dimensions, FftDirection options)
    {
        switch (options)
        {
            case FftDirection.AsymmetricScaling:
            case FftDirection.NoScaling:
                TransformFactory.GetTransform().ForwardPermuted(samples, dimensions, FftOptions.NoScaling);
                break;
            case FftDirection.InverseExponent:
                TransformFactory.GetTransform().InversePermuted(samples, dimensions, FftOptions.SymmetricScaling);
                break;
            case FftDirection.Matlab:
            case FftDirection.NumericalRecipes:
                TransformFactory.GetTransform().InversePermuted(samples, dimensions, FftOptions.NoScaling);
                break;
            default:
                TransformFactory.GetTransform().ForwardPermuted(samples, dimensions, FftOptions.SymmetricScaling);
                break;
        }
    }

    /// <summary>
    /// samples is taken as rows by columns with rows as the first dimension, the same order the
    /// matrix overload uses for a row-major array.
    /// </summary>
    public static void Forward2D(MathNet.Numerics.Complex32[] samples, int rows, int columns, FftDirection options)
    {
        ForwardND(samples, new int[] { rows, columns }, options);
    }

    public static void Forward2D(System.Numerics.Complex[] samples, int rows, int columns, FftDirection options)
    {
        ForwardND(samples, new int[] { rows, columns }, options);
    }

    /// <summary>
    /// Tries three ways to reach the data: a row-major array, transformed with dimensions {rows,
    /// columns}, then a column-major array, transformed with the dimensions swapped. Only when both
    /// views are null is an array from ToColumnMajorArray transformed and written back. The first
    /// two paths return without writing back, so they rely on the returned array being the matrix's
    /// own storage.
    /// </summary>
    public static void Forward2D(MathNet.Numerics.LinearAlgebra.Matrix<MathNet.Numerics.Complex32> matrix, FftDirection options)
    {
        MathNet.Numerics.Complex32[] rowMajor = matrix.AsRowMajorArray();
        if (rowMajor != null)
        {
            ForwardND(rowMajor, new[] { matrix.GetRowCount(), matrix.GetColumnCount() }, options);
            return;
        }

        MathNet.Numerics.Complex32[] columnMajor = matrix.AsColumnMajorArray();
        if (columnMajor != null)
        {
            // Column-major order of a rows by columns matrix is laid out like row-major order of a
            // columns by rows one, so the swapped dimensions let the same routine walk it. A 2 by
            // 3 matrix is passed as {3, 2}.
            ForwardND(columnMajor, new[] { matrix.GetColumnCount(), matrix.GetRowCount() }, options);
            return;
        }

        // Fallback path: the transformed array is wrapped in dense column-major storage of the
        // matrix's shape and copied into the matrix's storage below.
        columnMajor = matrix.ToColumnMajorArray();
        ForwardND(columnMajor, new[] { matrix.GetColumnCount(), matrix.GetRowCount() }, options);

        var storage = new MathNet.Numerics.LinearAlgebra.Storage
        .DenseColumnMajorMatrixStorage<MathNet.Numerics.Complex32>(matrix.GetRowCount(), matrix.GetColumnCount(), columnMajor);
        storage.CopyTo(matrix.GetStorage(), MatrixStorageOrder.Clear);
    }

    /// <summary>
    /// Double-precision counterpart of the matrix overload above, with the same three paths.
    /// </summary>
    public static void Forward2D(MathNet.Numerics.LinearAlgebra.Matrix<System.Numerics.Complex> matrix, FftDirection options)
    {
        System.Numerics.Complex[] rowMajor = matrix.AsRowMajorArray();
        if (rowMajor != null)
        {
            ForwardND(rowMajor, new[] { matrix.GetRowCount(), matrix.GetColumnCount() }, options);
            return;
        }

        System.Numerics.Complex[] columnMajor = matrix.AsColumnMajorArray();
        if (columnMajor != null)
        {
            ForwardND(columnMajor, new[] { matrix.GetColumnCount(), matrix.GetRowCount() }, options);
            return;
        }

        columnMajor = matrix.ToColumnMajorArray();
        ForwardND(columnMajor, new[] { matrix.GetColumnCount(), matrix.GetRowCount() }, options);

        var storage = new MathNet.Numerics.LinearAlgebra.Storage
        .DenseColumnMajorMatrixStorage<System.Numerics.Complex>(matrix.GetRowCount(), matrix.GetColumnCount(), columnMajor);
        storage.CopyTo(matrix.GetStorage(), MatrixStorageOrder.Clear);
    }

    /// <summary>
    /// Same as the default branch of the option-taking overload: the transform's inverse routine
    /// with symmetric scaling.
    /// </summary>
    public static void Inverse(MathNet.Numerics.Complex32[] samples)
    {
        TransformFactory.GetTransform().Inverse(samples, FftOptions.SymmetricScaling);
    }

    public static void Inverse(System.Numerics.Complex[] samples)
    {
        TransformFactory.GetTransform().Inverse(samples, FftOptions.SymmetricScaling);
    }

    /// <summary>
    /// Each branch pairs with the Forward branch for the same value. AsymmetricScaling was unscaled
    /// there and takes BackwardScaling here, so its scaling sits on this side. InverseExponent,
    /// NumericalRecipes and Matlab used the inverse routine there and use the forward routine here,
    /// with Matlab alone adding ForwardScaling. A value matching no case gets the symmetric
    /// inverse.
    /// </summary>
    public static void Inverse(MathNet.Numerics.Complex32[] samples, FftDirection options)
    {
        switch (options)
        {
            case FftDirection.NoScaling:
                TransformFactory.GetTransform().Inverse(samples, FftOptions.NoScaling);
                break;
            case FftDirection.AsymmetricScaling:
                TransformFactory.GetTransform().Inverse(samples, FftOptions.BackwardScaling);
                break;
            case FftDirection.InverseExponent:
                TransformFactory.GetTransform().Forward(samples, FftOptions.SymmetricScaling);
                break;
            case FftDirection.NumericalRecipes:
                TransformFactory.GetTransform().Forward(samples, FftOptions.NoScaling);
                break;
            case FftDirection.Matlab:
                TransformFactory.GetTransform().Forward(samples, FftOptions.ForwardScaling);
                break;
            default:
                TransformFactory.GetTransform().Inverse(samples, FftOptions.SymmetricScaling);
                break;
        }
    }

    /// <summary>
    /// Double-precision counterpart; its branches must stay in step with the overload above and
    /// with the Forward family.
    /// </summary>
    public static void Inverse(System.Numerics.Complex[] samples, FftDirection options)
    {
        switch (options)
        {
            case FftDirection.NoScaling:
                TransformFactory.GetTransform().Inverse(samples, FftOptions.NoScaling);
                break;
            case FftDirection.AsymmetricScaling:
                TransformFactory.GetTransform().Inverse(samples, FftOptions.BackwardScaling);
                break;
            case FftDirection.InverseExponent:
                TransformFactory.GetTransform().Forward(samples, FftOptions.SymmetricScaling);
                break;
            case FftDirection.NumericalRecipes:
                TransformFactory.GetTransform().Forward(samples, FftOptions.NoScaling);
                break;
            case FftDirection.Matlab:
                TransformFactory.GetTransform().Forward(samples, FftOptions.ForwardScaling);
                break;
            default:
                TransformFactory.GetTransform().Inverse(samples, FftOptions.SymmetricScaling);
                break;
        }
    }

    /// <summary>
    /// Same length check and pack, transform and unpack sequence as the split Forward overloads,
    /// overwriting both arrays with the inverse result.
    /// </summary>
    public static void Inverse(float[] real, float[] imaginary, FftDirection options)
    {
        if (real.Length != imaginary.Length)
            throw new ArgumentException(StringResolver.GetString(
                -1079724819)
            );

        var combined = new MathNet.Numerics.Complex32[real.Length];
        for (var index = 0; index < combined.Length; index++)
            combined[index] = new MathNet.Numerics.Complex32(real[index], imaginary[index]);

        Inverse(combined, options);

        for (var position = 0; position < combined.Length; position++)
        {
            real[position] = combined[position].GetReal();
            imaginary[position] = combined[position].GetImaginary();
        }
    }

    /// <summary>
    /// Double-precision twin of the float split inverse.
    /// </summary>
    public static void Inverse(double[] real, double[] imaginary, FftDirection options)
    {
        if (real.Length != imaginary.Length)
            throw new ArgumentException(StringResolver.GetString(
                -1079724819)
            );
        var combined = new System.Numerics.Complex[real.Length];
        for (var index = 0; index < combined.Length; index++)
            combined[index] = new System.Numerics.Complex(real[index], imaginary[index]);

        Inverse(combined, options);

        for (var position = 0; position < combined.Length; position++)
        {
            real[position] = combined[position].Real;
            imaginary[position] = combined[position].Imaginary;
        }
    }

    /// <summary>
    /// Real-input inverse in place on data, with the same buffer rule as RealForward: count 6 needs
    /// at least 8 slots, count 5 needs 6.
    /// </summary>
    public static void RealInverse(float[] data, int count, FftDirection options)
    {
        int required = NumberMath.IsEven(count) ? count + 2 : count + 1;
        if (data.Length < required)
            throw new ArgumentException(string.Format(
                StringResolver.GetString(
                    -1079723233),
                required
            ));

        // The flag test runs before the switch, so a value carrying the bits of InverseExponent
        // never reaches the default branch.
        if ((options & FftDirection.InverseExponent) == FftDirection.InverseExponent)
            throw new NotSupportedException();

        // AsymmetricScaling takes BackwardScaling here while RealForward left it unscaled, so its
        // scaling sits on the inverse side. NoScaling stays unscaled on both sides, and other
        // values use symmetric scaling.
        switch (options)
        {
            case FftDirection.AsymmetricScaling:
                TransformFactory.GetTransform().InverseReal(data, count, FftOptions.BackwardScaling);
                break;
            case FftDirection.NoScaling:
                TransformFactory.GetTransform().InverseReal(data, count, FftOptions.NoScaling);
                break;
            default:
                TransformFactory.GetTransform().InverseReal(data, count, FftOptions.SymmetricScaling);
                break;
        }
    }

    /// <summary>
    /// Double-precision twin of the float RealInverse.
    /// </summary>
    public static void RealInverse(double[] data, int count, FftDirection options)
    {
        int required = NumberMath.IsEven(count) ? count + 2 : count + 1;
        if (data.Length < required)
            throw new ArgumentException(string.Format(
                StringResolver.GetString(
                    -1079723233),
                required
            ));

        if ((options & FftDirection.InverseExponent) == FftDirection.InverseExponent)
            throw new NotSupportedException();

        switch (options)
        {
            case FftDirection.AsymmetricScaling:
                TransformFactory.GetTransform().InverseReal(data, count, FftOptions.BackwardScaling);
                break;
            case FftDirection.NoScaling:
                TransformFactory.GetTransform().InverseReal(data, count, FftOptions.NoScaling);
                break;
            default:
                TransformFactory.GetTransform().InverseReal(data, count, FftOptions.SymmetricScaling);
                break;
        }
    }

    /// <summary>
    /// N-dimensional counterpart of the option-taking Inverse, with the same branch for each value,
    /// calling the permuted routines with dimensions.
    /// </summary>
    public static void InverseND(MathNet.Numerics.Complex32[] samples, int[] dimensions, FftDirection options)
    {
        switch (options)
        {
            case FftDirection.NoScaling:
                TransformFactory.GetTransform().InversePermuted(samples, dimensions, FftOptions.NoScaling);
                break;
            case FftDirection.AsymmetricScaling:
                TransformFactory.GetTransform().InversePermuted(samples, dimensions, FftOptions.BackwardScaling);
                break;
            case FftDirection.InverseExponent:
                TransformFactory.GetTransform().ForwardPermuted(samples, dimensions, FftOptions.SymmetricScaling);
                break;
            case FftDirection.NumericalRecipes:
                TransformFactory.GetTransform().ForwardPermuted(samples, dimensions, FftOptions.NoScaling);
                break;
            case FftDirection.Matlab:
                TransformFactory.GetTransform().ForwardPermuted(samples, dimensions, FftOptions.ForwardScaling);
                break;
            default:
                TransformFactory.GetTransform().InversePermuted(samples, dimensions, FftOptions.SymmetricScaling);
                break;
        }
    }

    public static void InverseND(System.Numerics.Complex[] samples, int[] dimensions, FftDirection options)
    {
        switch (options)
        {
            case FftDirection.NoScaling:
                TransformFactory.GetTransform().InversePermuted(samples, dimensions, FftOptions.NoScaling);
                break;
            case FftDirection.AsymmetricScaling:
                TransformFactory.GetTransform().InversePermuted(samples, dimensions, FftOptions.BackwardScaling);
                break;
            case FftDirection.InverseExponent:
                TransformFactory.GetTransform().ForwardPermuted(samples, dimensions, FftOptions.SymmetricScaling);
                break;
            case FftDirection.NumericalRecipes:
                TransformFactory.GetTransform().ForwardPermuted(samples, dimensions, FftOptions.NoScaling);
                break;
            case FftDirection.Matlab:
                TransformFactory.GetTransform().ForwardPermuted(samples, dimensions, FftOptions.ForwardScaling);
                break;
            default:
                TransformFactory.GetTransform().InversePermuted(samples, dimensions, FftOptions.SymmetricScaling);
                break;
        }
    }

    /// <summary>
    /// Treats samples as rows by columns, rows first, and defers to InverseND.
    /// </summary>
    public static void Inverse2D(MathNet.Numerics.Complex32[] samples, int rows, int columns, FftDirection options)
    {
        InverseND(samples, new[] { rows, columns }, options);
    }

    public static void Inverse2D(System.Numerics.Complex[] samples, int rows, int columns, FftDirection options)
    {
        InverseND(samples, new[] { rows, columns }, options);
    }

    /// <summary>
    /// Same three paths as the matrix Forward2D: a row-major view, a column-major view with swapped
    /// dimensions, or a transformed array written back through a dense column-major wrapper.
    /// </summary>
    public static void Inverse2D(MathNet.Numerics.LinearAlgebra.Matrix<MathNet.Numerics.Complex32> matrix, FftDirection options)
    {
        MathNet.Numerics.Complex32[] rowMajor = matrix.AsRowMajorArray();

        if (rowMajor != null)
        {
            InverseND(rowMajor, new[] { matrix.GetRowCount(), matrix.GetColumnCount() }, options);
            return;
        }

        MathNet.Numerics.Complex32[] columnMajor = matrix.AsColumnMajorArray();
        if (columnMajor != null)
        {
            InverseND(columnMajor, new[] { matrix.GetColumnCount(), matrix.GetRowCount() }, options);
            return;
        }

        // Only this path writes the result into the matrix's storage afterwards.
        columnMajor = matrix.ToColumnMajorArray();
        InverseND(columnMajor, new[] { matrix.GetColumnCount(), matrix.GetRowCount() }, options);

        var storage = new MathNet.Numerics.LinearAlgebra.Storage
        .DenseColumnMajorMatrixStorage<MathNet.Numerics.Complex32>(matrix.GetRowCount(), matrix.GetColumnCount(), columnMajor);
        storage.CopyTo(matrix.GetStorage(), MatrixStorageOrder.Clear);
    }

    /// <summary>
    /// Double-precision counterpart of the matrix Inverse2D above.
    /// </summary>
    public static void Inverse2D(MathNet.Numerics.LinearAlgebra.Matrix<System.Numerics.Complex> matrix, FftDirection options)
    {
        System.Numerics.Complex[] rowMajor = matrix.AsRowMajorArray();

        if (rowMajor != null)
        {
            InverseND(rowMajor, new[] { matrix.GetRowCount(), matrix.GetColumnCount() }, options);
            return;
        }

        System.Numerics.Complex[] columnMajor = matrix.AsColumnMajorArray();
        if (columnMajor != null)
        {
            InverseND(columnMajor, new[] { matrix.GetColumnCount(), matrix.GetRowCount() }, options);
            return;
        }

        columnMajor = matrix.ToColumnMajorArray();
        InverseND(columnMajor, new[] { matrix.GetColumnCount(), matrix.GetRowCount() }, options);

        var storage = new MathNet.Numerics.LinearAlgebra.Storage
        .DenseColumnMajorMatrixStorage<System.Numerics.Complex>(matrix.GetRowCount(), matrix.GetColumnCount(), columnMajor);
        storage.CopyTo(matrix.GetStorage(), MatrixStorageOrder.Clear);
    }

    /// <summary>
    /// Returns the frequency of each of count transform outputs at sampleRate. Non-negative
    /// frequencies come first, up to and including index count / 2, then negative ones rising
    /// toward zero. count must be at least 1, since the first loop always writes bins[0].
    /// </summary>
    public static double[] FrequencyBins(int count, double sampleRate)
    {
        double frequency;
        int lower, upper;
        double[] bins = new double[count];
        frequency = 0;
        // For count 5 and sampleRate 10, step is 2 and half is 3, so the bins come out as 0, 2, 4,
        // -4, -2.
        var step = sampleRate / count;
        // half counts positions 0 through count / 2. For even count the last of them is the
        // Nyquist bin, which is given a positive value here.
        var half = (count >> 1) + 1;

        for (lower = 0; lower < half; lower++)
        {
            bins[lower] = frequency;
            frequency += step;
        }

        // The negative run starts just past the last positive bin. For count 8 that is -1 * (8 -
        // 5) = -3.
        frequency = -step * (count - half);

        // Runs count - half times and ends at -step on the last index, so the sequence climbs back
        // toward zero.
        for (upper = half; upper < count; upper++)
        {
            bins[upper] = frequency;
            frequency += step;
        }

        return bins;
    }
}
