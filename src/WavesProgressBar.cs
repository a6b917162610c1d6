/*
 * Drives the in-game wave progress bar. Awake reads each wave's duration from the scene's
 * SuperWaveSpawner and converts the durations into fractions of the total. It places a marker at
 * each wave's cumulative end point, coloured from left to right, then starts a coroutine that
 * fills the bar over the total time. Static methods let other code pause, resume or jump the bar
 * to the start of a wave.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class WavesProgressBar : MonoBehaviour
{
    [SerializeField]
    private Color left;
    [SerializeField]
    private Color right;

    private static MenuInGame menuInGame;

    private float totalDurationSeconds;
    /// <summary>
    /// Static, so Awake clears it before adding markers. Index 0 is the existing start marker, so
    /// index k is the marker at the start of wave k.
    /// </summary>
    private static List<Animation> progressBarWavePointsAnimations = new List<Animation>();
    private static List<float> wavesDurationShares;

    /// <summary>
    /// Starts true, so the bar does not fill until ContinueWaveProgressBar is called.
    /// </summary>
    private static bool stopped = true;

    private void Awake()
    {
        menuInGame = FindObjectOfType<MenuInGame>();
        menuInGame.waveProgressBarImage.fillAmount = 0f;
        progressBarWavePointsAnimations.Clear();
        progressBarWavePointsAnimations.Add(menuInGame.waveProgressBarPoint.GetComponent<Animation>());

        wavesDurationShares = FindObjectOfType<SuperWaveSpawner>().waves.Select(wave => wave.waveDuration).ToList();

        foreach (float currentWaveDuration in wavesDurationShares)
        {
            totalDurationSeconds += currentWaveDuration;
        }

        // Example: durations 30, 60 and 30 total 120 and become shares of 0.25, 0.5 and 0.25.
        float inverseTotal = 1 / totalDurationSeconds;
        for (int i = 0; i < wavesDurationShares.Count; i++)
        {
            wavesDurationShares[i] *= inverseTotal;
        }

        float pos = 0f;
        foreach (float currentWaveDuration in wavesDurationShares)
        {
            // Running total of shares; with the example, markers sit at 0.25, 0.75 and 1.0, and
            // each marker's colour uses the same value.
            pos += currentWaveDuration;
            Image newWaveProgressBarPoint = Instantiate(menuInGame.waveProgressBarPoint, new Vector3(0, 0, 0), Quaternion.identity, menuInGame.waveProgressBarImage.transform);

            progressBarWavePointsAnimations.Add(newWaveProgressBarPoint.GetComponent<Animation>());

            // Equal min and max anchors pin the marker at that horizontal fraction of the bar,
            // centred vertically; zeroing anchoredPosition places it exactly there.
            newWaveProgressBarPoint.rectTransform.anchorMin = new Vector2(pos, 0.5f);
            newWaveProgressBarPoint.rectTransform.anchorMax = new Vector2(pos, 0.5f);
            newWaveProgressBarPoint.rectTransform.anchoredPosition = new Vector2(0f, 0f);
            newWaveProgressBarPoint.color = Color.Lerp(left, right, pos);
        }

        StartCoroutine(UpdateProgressBar());
    }

    private IEnumerator UpdateProgressBar()
    {
        while (menuInGame.waveProgressBarImage.fillAmount < 1f)
        {
            if (!stopped)
            {
                // Fills 1/total per second of unpaused time, so the bar fills in
                // totalDurationSeconds of running time; the loop ends once it is full.
                menuInGame.waveProgressBarImage.fillAmount += Time.deltaTime / totalDurationSeconds;
            }
            yield return null;
        }
    }

    public static void StopWaveProgressBar()
    {
        stopped = true;
    }

    public static void ContinueWaveProgressBar()
    {
        stopped = false;
    }

    public static void MoveWaveProgressBarTo(int waveIndex)
    {
        float pos = 0f;
        // Sums the shares of all waves before waveIndex; with the example, waveIndex 2 gives 0.75.
        // The marker at that point then plays its animation, so waveIndex must be between 0 and
        // the wave count.
        for (int i = 0; i < waveIndex; i++)
        {
            pos += wavesDurationShares[i];
        }

        menuInGame.waveProgressBarImage.fillAmount = pos;
        progressBarWavePointsAnimations[waveIndex].Play();
    }
}
