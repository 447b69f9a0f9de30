/*
 * Rebuilds a signal from stored per-frame magnitudes by pairing them with phases and passing both
 * to the StftProcessor. Generate starts from random phases, then repeatedly feeds each output back
 * through Synthesize, so the magnitudes stay fixed while the phases come from the previous result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

sealed internal class NoiseGenerator
{
    private readonly StftProcessor _processor;
    private readonly List<float[]> _waveList;
    private float multiplier = 16f;

    public NoiseGenerator(List<float[]> waveList, StftProcessor processor, int mode = 2)
    {
        _processor = processor;
        _waveList = waveList;
        // Mode 2 takes the square root of each value, and then every value is multiplied by the
        // scale. Both steps change the caller's arrays in place; with the default 16, a value of 4
        // becomes 32. Calling SetScale afterwards does not rescale the stored values.
        if (mode == 2)
            for (int i = 0; i < _waveList.Count; i++)
                for (int j = 0; j < _waveList[i].Length; j++)
                    _waveList[i][j] = (float)Math.Sqrt(_waveList[i][j]);
        for (int i = 0; i < _waveList.Count; i++)
            for (int j = 0; j < _waveList[i].Length; j++)
                _waveList[i][j] *= GetScale();
    }

    public float GetScale() => multiplier;

    public void SetScale(float value) => multiplier = value;

    public float[] Synthesize(float[] waveIn)
    {
        CoordinateBuffers magnitudes = default(CoordinateBuffers);
        magnitudes.SetPrimary(_waveList);
        CoordinateBuffers buffers = magnitudes;

        if (waveIn == null)
        {
            int length = _waveList[0].Length;
            Random random = new Random();
            List<float[]> phases = new List<float[]>();
            // Every frame gets phases drawn uniformly from [0, 2π), and each phase array is as
            // long as the first frame.
            for (int i = 0; i < _waveList.Count; i++)
                phases.Add(Enumerable.Range(0, length)
                                     .Select(_ => (float)(2 * Math.PI * random.NextDouble()))
                                     .ToArray());
            buffers.SetSecondary(phases);
        }
        else
        {
            CoordinateBuffers spectra = _processor.ComputePolarSpectra(waveIn);
            buffers.SetSecondary(spectra.GetSecondary());
        }

        return _processor.ReconstructSignal(buffers, true);
    }

    public float[] Generate(int length)
    {
        float[] wave = Synthesize(null);
        int z = 0;
        // The number of Synthesize calls equals length when length is at least 1. For length 3
        // that is one random start plus two refinements.
        while(z < length - 1)
        {
            wave = Synthesize(wave);
            z++;
        }
        return wave;
    }
}
