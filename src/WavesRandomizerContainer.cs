/*
 * Serializable data pairing a wave duration with a list of wave presets.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WavesRandomizerContainer
{
    public float waveDuration = 1.0f;
    public List<WavePreset> randomWavesContainer = new List<WavePreset>();
}
