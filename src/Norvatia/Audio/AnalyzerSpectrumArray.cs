/*
 * Shows the analyzer's current spectrum as a row of prefab instances, one per sampled frequency,
 * whose height follows the level at that frequency. Each LateUpdate creates any missing instances
 * as children, spaces them along local x, and scales them on y. It then tints their shared
 * material from the detected pitch. Nothing happens until the singleton analyzer has a spectrum.
 */
using UnityEngine;

namespace Norvatia.Audio
{
    public class AnalyzerSpectrumArray : MonoBehaviour
    {
        //--------------------------------

        public enum ColorizeType
        {
            None,
            AnalyzerWavelengthFunc,
            CustomColorRamp
        }

        //--------------------------------

        public GameObject prefab;

        private GameObject[] frequencyObjects;

        public float width = 10;
        public int amount = 10;

        public FloatMinMax frequencyRange = new FloatMinMax(80, 5000);
        public float intesityMultiplier = 10;
        /// <summary>
        /// Object i's height is multiplied by 1 + frequAntiMultiplier · i, so with 0.5 the last of
        /// ten objects is scaled 5.5×.
        /// </summary>
        public float frequAntiMultiplier = 0.5f; //higher frequencies have to be more intense

        public ColorizeType colorize = ColorizeType.AnalyzerWavelengthFunc;
        public SpectrumColorRamp spectrumColorRamp = new SpectrumColorRamp();

        void LateUpdate()
        {
            if ((Analyzer.Instance == null) || 
                (Analyzer.Instance.Spectrum == null) )
                return;
            if (frequencyObjects == null)
                frequencyObjects = new GameObject[amount];
            float range = frequencyRange.max - frequencyRange.min;
            // Sampled frequencies never reach max: 80..5000 with 10 objects gives 80, 572, … 4508
            // Hz.
            float evalStep = range / amount;
            float evalFrequ = 0f;
            float posStep = (width / amount);
            for (int i = 0; i < amount; i++)
            {
                if (frequencyObjects[i] == null)
                {
                    frequencyObjects[i] = Instantiate(prefab) as GameObject;
                    frequencyObjects[i].transform.parent = this.transform;
                }
                evalFrequ = frequencyRange.min + (evalStep * i);
                int index = Analyzer.Instance.GetIndexOfFrequency(evalFrequ);
                frequencyObjects[i].transform.localPosition = new Vector3(i * posStep, 0, 0);
                frequencyObjects[i].transform.localScale = Vector3.one + Vector3.up * 
                    Analyzer.Instance.Spectrum[index] * 
                    Analyzer.Instance.Normalizer * intesityMultiplier * (1 + frequAntiMultiplier * i);
            }
            
            // Changing the shared material recolours every renderer that uses it, not just this
            // first object.
            Colorize(frequencyObjects[0].renderer.sharedMaterial);
        }

        private void Colorize(Material mat)
        {
            switch (colorize)
            {
                case ColorizeType.AnalyzerWavelengthFunc:
                    // A pitch above frequencyRange.max maps to black.
                    mat.color = Analyzer.GetColorFromFrequency(Analyzer.Instance.Pitch, frequencyRange.max);
                    break;
                case ColorizeType.CustomColorRamp:
                    mat.color = spectrumColorRamp.Evaluate(Analyzer.Instance.PitchLerped);
                    break;
                default:
                case ColorizeType.None:
                    break;
            }
        }
    }
}
