/*
 * Runs once at startup, before any other scene, to set the frame rate, resolution and quality
 * level and then load the "Init" scene. The wanted quality level starts just below the highest.
 * Two named Android models force level 2 and the SHIELD tablet forces the highest.
 * SetQualitySetting then lowers that level to the hardware estimate from GetAutoChooseQualityLevel
 * if the estimate is lower. Only after all settings are applied does the scene load.
 */
using UnityEngine;

namespace SYNEVO {
	public class PreInitBehaviour : MonoBehaviour {
		public int allTargetFramerate = 30;
		public float lowQualityIOSResFactor = 0.5f;
		public int iPad3Width = 1024;
		public bool multitouchEnabled = true;
		
		public bool disableBlurOnLowSpecDevices = true;
		
		int qualityIndex;

		void Awake () {
			qualityIndex = QualitySettings.names.Length-2; //2nd highest setting by default
			if (Debug.isDebugBuild) {
				UnityEngine.Debug.Log("SystemInfo.deviceType : "+SystemInfo.deviceType);
				UnityEngine.Debug.Log("SystemInfo.deviceModel: "+SystemInfo.deviceModel);			
			}
			
			// set target framerate app-wide
			Application.targetFrameRate = allTargetFramerate;
			
			// Models are matched by the exact string SystemInfo.deviceModel reports. A model not
			// listed here keeps the default level.
			switch (SystemInfo.deviceModel) {
			case "samsung SM-T211":
			case "samsung GT-I9300":
				qualityIndex = 2;
				if (disableBlurOnLowSpecDevices) {
					// Low runtime quality is set only when the inspector flag allows it, while the
					// quality index is lowered either way.
					RaceAnywhere.runtimeQuality = RaceAnywhere.RuntimeQuality.Low;
				}
			    UnityEngine.Debug.Log("Detected weak Android device, disabling all the good looking stuff.");
				break;
			case "NVIDIA SHIELD Tablet":
				qualityIndex = QualitySettings.names.Length-1; //always highest setting for SHIELD
			    UnityEngine.Debug.Log("Detected strong Android SHIELD device, cranking up the quality.");
				break;
			default:
				// DO NOTHING, JUST USE QUALITY SETTINGS AS BEFORE, BECAUSE WE DONT KNOW WHAT TO DO WITH THIS DEVICE
				break;
			}
		
			// set screen width and height to native resolution
			Screen.SetResolution(Screen.width, Screen.height, true, allTargetFramerate);
			// set quality setting
			SetQualitySetting(qualityIndex);
					
			// after that query it and print detailed info
			string qualityLevel = QualitySettings.names[QualitySettings.GetQualityLevel()];
			UnityEngine.Debug.Log(string.Format("Quality is set to {0} now.",qualityLevel));
			
			Input.multiTouchEnabled = multitouchEnabled;
			// The scene load must stay last, so that the next scene starts with the frame rate,
			// quality and multitouch settings already applied.
			Application.LoadLevel("Init");
		}
		
    /// <summary>
    /// Estimates a quality level from 0 to 4 by comparing the GPU fill rate with a pixel demand
    /// derived from the screen size.
    /// </summary>
    int GetAutoChooseQualityLevel()
    {
        int shaderLevel = SystemInfo.graphicsShaderLevel;
        int fillrate = SystemInfo.graphicsPixelFillrate;
        int gpu_mem = SystemInfo.graphicsMemorySize;
        int cpu_cores = SystemInfo.processorCount;

        // A negative fill rate means the platform did not report one, so it is guessed from shader
        // level, core count and video memory. For example, shader level 30, 4 cores and 1024 MB
        // give 3000 × 2 × 2 = 12000.
        if (fillrate < 0) // fillate may not be supported 
        {
            if (shaderLevel < 10)
                fillrate = 1000;
            else if (shaderLevel < 20)
                fillrate = 1300;
            else if (shaderLevel < 30)
                fillrate = 2000;
            else
                fillrate = 3000;
            if (cpu_cores >= 6)
                fillrate *= 3;
            else if (cpu_cores >= 3)
                fillrate *= 2;
            if (gpu_mem >= 512)
                fillrate *= 2;
            else if (gpu_mem <= 128)
                fillrate /= 2;
        }
        int resolutionX = Screen.width;
        int resolutionY = Screen.height;
        // At 1920x1080 this is (2073600 + 120000) × 0.00003 ≈ 65.8.
        float need_pixel = (resolutionX * resolutionY + 120000) * 0.000030f;

        float[] levelFactor = { 5.0f, 30f, 80f, 130f, 200f, 320f };
        int choose_level = 0;
        // The loop stops at the first level whose next factor, times the demand, is not below the
        // fill rate. With a demand of 65.8 and a fill rate of 3000: 65.8 × 30 ≈ 1974 is below
        // 3000, so the loop continues; 65.8 × 80 ≈ 5264 is not, so it stops at level 1.
        for (; choose_level < 4; ++choose_level)
        {
            if (fillrate > need_pixel * levelFactor[choose_level + 1])
                continue;
            break;
        }
        Debug.Log(string.Format("{0}x{1} need {2} has {3} = {4} level", resolutionX, resolutionY, need_pixel, fillrate,choose_level));
        return choose_level;
    }
		
    /// <summary>
    /// The estimate can only lower the requested index, never raise it. The level is changed only
    /// when it differs from the current one, and it is passed false so that expensive changes are
    /// not applied immediately.
    /// </summary>
    void SetQualitySetting(int index)
    {
        int autoQualityLevel = GetAutoChooseQualityLevel();
        if (autoQualityLevel < index)
        {
            Debug.Log(string.Format("Auto index is lower then our estimated value, will switch to lower one .. index {0} auto {1}", index, autoQualityLevel));
            index = autoQualityLevel;
        }
        if (QualitySettings.GetQualityLevel() != index)
        {
            UnityEngine.Debug.LogWarning(string.Format("About to set the quality settings accordingly to {0} .. could take some time.", index));
            QualitySettings.SetQualityLevel(index, false);
        }
        else
        {
            UnityEngine.Debug.Log("Quality level is already set.");
        }
    }   	
	}
}
