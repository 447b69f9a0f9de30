using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Recursive filter over circular history buffers. Feed-forward coefficients are stored twice in
/// delayLine so the rotating window can be read as one contiguous run. Apply needs both coefficient
/// lists to be non-empty.
/// </summary>
internal sealed class DelayLineFilter : SignalFilter2
    {
    protected readonly Double[] delayLine; // it will store coefficients double to speed up computation
    protected readonly Double[] coefficients; // coefficients for the output data
    protected readonly Int32 inputOrder; // the number of elements in the "input" array
    protected readonly Int32 outputOrder; // the number of elements in the "output" array
    protected TransferFunction transferFunction;
    protected Double[] outputHistory;
    protected Double[] inputHistory;
    protected Int32 outputIndex;
    protected Int32 inputIndex;
    private Int32 blockSize = 512;

    public DelayLineFilter(IEnumerable<Double> parAllCoefficients, IEnumerable<Double> parFeedbackCoefficients)
        {
        inputOrder = parAllCoefficients.Count();
        outputOrder = parFeedbackCoefficients.Count();

        // prepare internal_memory : linear array id storing double number of coefficents 
        delayLine = new Double[inputOrder * 2];

        // copy values from input array - each element is stored twice
        for (Int32 i = 0; i < inputOrder; i++)
            {
            // Each coefficient is stored at i and at inputOrder + i. For example, [b0, b1, b2]
            // becomes [b0, b1, b2, b0, b1, b2].
            delayLine[i] = delayLine[inputOrder + i] = parAllCoefficients.ElementAt(i);
            }

        coefficients = parFeedbackCoefficients.ToArray();


        // make buffers
        this.inputHistory = new Double[inputOrder];
        this.outputHistory = new Double[outputOrder];

        // set positions
        this.inputIndex = inputOrder - 1;
        // Both write positions start at the last slot and move downwards, wrapping to the end.
        this.outputIndex = outputOrder - 1;
        }

    public override TransferFunction CurrentState
        {
        // Without a stored transfer function, one is built from a single copy of the feed-forward
        // half and a copy of the feedback coefficients.
        get => transferFunction ?? new TransferFunction(this.delayLine.Take(inputOrder).ToArray(), this.coefficients.ToArray());
        protected set => transferFunction = value;
        }

    public Int32 BlockSize()
        {
        return blockSize;
        }

    public void BlockSize(Int32 value)
        {
        blockSize = value;
        }

    public override Double[] Transform(Double[] data, ApplyMode flags = ApplyMode.All)
        {
        // Edges and Middle run block convolution with a truncated impulse response. For example,
        // with BlockSize 512 and orders 3 + 3, the response length is 512 and NextPowerOfTwo
        // receives 4 × 512 = 2048. Other modes filter sample by sample.
        if (flags == ApplyMode.Edges || flags == ApplyMode.Middle)
            {
            var convolutionSize = Math.Max(BlockSize(), outputOrder + inputOrder);
            var partition = MathUtil.NextPowerOfTwo(4 * convolutionSize);
            var filter = new ConvolutionFilter(this.CurrentState.ComputeImpulseResponse(convolutionSize), partition);
            return filter.Transform(data, ApplyMode.All);
            }
        else
            {
            return SignalExtensions.ApplyToDoubles(this, data);
            }
        }

    /// <summary>
    /// Load the doubled feedforward storage with the given values
    /// </summary>
    public void LoadHistory(Double[] parInitialValues)
        {
        // An array of the wrong length is ignored without error. Both copies are written so the
        // doubled layout stays consistent.
        if (parInitialValues.Length == inputOrder)
            {
            for (Int32 i = 0; i < inputOrder; i++)
                {
                Double aTempVal = parInitialValues[i];
                this.delayLine[inputOrder + i] = this.delayLine[i] = aTempVal;
                }
            }
        }

    /// <summary>
    /// Replace the feedback coefficients with the given values
    /// </summary>
    public void SetCoefficients(Double[] parInitialValuesFeedback)
        {
        // A wrong length is ignored. The array is changed in place, and a stored transferFunction
        // is not updated.
        if (parInitialValuesFeedback.Length == outputOrder)
            {
            for (Int32 i = 0; i < outputOrder; i++)
                {
                this.coefficients[i] = parInitialValuesFeedback[i];
                }
            }
        }

    /// <summary>
    /// Calculate the filtered value at real-time discretization: one sample = one value, defined by the sample source function
    /// </summary>
    /// <param name="parInput">Source function value</param>
    /// <returns>Filtered value</returns>
    public override Double Apply(Double parInput)
        {
        Double aSum = 0;  // sum of the current element

        // put current sample in current buffer
        this.inputHistory[inputIndex] = parInput;

        // The window starts at inputOrder - inputIndex, so the newest sample meets b0. For
        // example, with inputOrder 3 and inputIndex 2 the window reads [b1, b2, b0] against slots
        // 0..2. With inputIndex 0 it ends at index 5, the last doubled slot.
        Int32 aMartixPos = inputOrder - this.inputIndex;
        for (Int32 i = 0; i < inputOrder; i++)
            {
            aSum += this.inputHistory[i] * this.delayLine[aMartixPos++];
            }

        // recurent part of the filter

        Int32 aK = 1;
        // coefficients[0] is skipped and assumed to be 1 (see NormalizeCoefficients). The two
        // loops walk from the slot after outputIndex, which holds the previous output, through the
        // oldest, pairing newest with a1. The current slot holds the oldest value and is
        // overwritten below.
        for (Int32 i = this.outputIndex + 1; i < this.coefficients.Length; i++)
            {
            aSum -= this.coefficients[aK++] * outputHistory[i];
            }
        for (Int32 j = 0; j < this.outputIndex; j++)
            {
            aSum -= this.coefficients[aK++] * outputHistory[j];
            }

        // store value in output vectors
        this.outputHistory[this.outputIndex] = aSum;

        // update buffer position
        if (--this.inputIndex < 0)
            {
            this.inputIndex = inputOrder - 1;
            }

        if (--this.outputIndex < 0)
            {
            this.outputIndex = outputOrder - 1;
            }

        return aSum;
        }

    /// <summary>
    /// Back to filer initial conditions
    /// </summary>
    public override void Reset()
        {
        // Only the histories and positions are cleared; coefficients stay as they are.
        inputIndex = inputOrder - 1;
        outputIndex = outputOrder - 1;

        Int32 aI = 0;
        while (aI < this.inputHistory.Length)
            {
            this.inputHistory[aI++] = 0d;
            }

        aI = 0;
        while (aI < this.outputHistory.Length)
            {
            this.outputHistory[aI++] = 0d;
            }
        }

    /// <summary>
    /// Divides every coefficient by a0 so that a0 becomes 1, which Apply relies on. For example, a0
    /// = 2 with b = [1, 1] gives b = [0.5, 0.5]. Values within 1e-10 of 1 are left alone, and
    /// values below 1e-30 count as zero.
    /// </summary>
    public void NormalizeCoefficients()
        {
        Double aZeroCoef = coefficients[0];

        if (Math.Abs(aZeroCoef - 1) < 1e-10) return; // no need to normalize            
        if (Math.Abs(aZeroCoef) < 1e-30) throw new ArgumentException("FIR_Filter.Normalize - first feedback coefficient should not be zero to normalize fir filter");

        for (Int32 aI = 0; aI < coefficients.Length; aI++)
            {
            coefficients[aI] /= aZeroCoef;
            }

        for (Int32 aI = 0; aI < delayLine.Length; aI++)
            {
            this.delayLine[aI] /= aZeroCoef;
            }

        // A null transferFunction needs nothing here, because CurrentState rebuilds it from the
        // now normalised arrays.
        transferFunction?.NormalizeDenominator();
        }
    }
