using System;

/// <summary>
/// IIR（无限脉冲响应）滤波器...
/// </summary>
internal class BiquadFilter2 : DigitalFilter
{
    /// <summary>
    /// 最后一个输入值...
    /// </summary>
    private float lastInput;

    /// <summary>
    /// 倒数第二个输入值...
    /// </summary>
    private float previousInput;

    /// <summary>
    /// 上一个输出值...
    /// </summary>
    private float lastOutput;

    /// <summary>
    /// 倒数第二个输出值...
    /// </summary>
    private float previousOutput;

    /// <summary>
    /// 下一个样本的计算结果...
    /// </summary>
    /// <param name="input">输入...</param>
    /// <returns>输出结果...</returns>
    public override float Process(float input)
    {
        // Direct form I: y[n] = b0*x[n] + b1*x[n-1] + b2*x[n-2] - a1*y[n-1] - a2*y[n-2], with a0
        // already divided out.
        float num = this.aigg[0] * input + this.aigg[1] * this.lastInput + this.aigg[2] * this.previousInput - this.aigh[1] * this.lastOutput - this.aigh[2] * this.previousOutput;
        // Histories shift oldest first; doing it the other way round would overwrite x[n-1] before
        // it is moved.
        this.previousInput = this.lastInput;
        this.lastInput = input;
        this.previousOutput = this.lastOutput;
        this.lastOutput = num;
        return num;
    }

    /// <summary>
    /// 重置 IIR（无限冲激响应）滤波器的状态...
    /// </summary>
    public override void Reset()
    {
        // All history goes back to zero; the coefficients stay as they are.
        this.previousOutput = (this.lastOutput = (this.previousInput = (this.lastInput = 0f)));
    }

    /// <summary>
    /// 二阶 IIR（无限冲激响应）滤波器的设置...
    /// </summary>
    /// <param name="b0">前馈系数 b0...</param>
    /// <param name="b1">前馈系数 b1 * z^{-1}...</param>
    /// <param name="b2">前馈系数 b2 * z^{-2}...</param>
    /// <param name="a0">反馈系数 a0...</param>
    /// <param name="a1">反馈系数 a1 * z^{-1}...</param>
    /// <param name="a2">反馈系数 a2 * z^{-2}...</param>
    public void SetCoefficients(float b0, float b1, float b2, float a0, float a1, float a2)
    {
        // a0 divides every coefficient; a value this close to zero is rejected before it can give
        // infinities.
        if (Math.Abs(a0) < 1E-30f)
        {
            throw new ArgumentException(StringResolver.GetString(-1079720510));
        }
        // Normalises so a0 is 1; aigh[0] is never set or read. Example: b=(2,0,0), a=(2,1,0) gives
        // b0=1, a1=0.5.
        this.aigg[0] = b0 / a0;
        this.aigg[1] = b1 / a0;
        this.aigg[2] = b2 / a0;
        this.aigh[1] = a1 / a0;
        this.aigh[2] = a2 / a0;
    }
}
