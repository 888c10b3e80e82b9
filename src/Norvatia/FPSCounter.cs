/*
 * Frame-rate meter held as a plain serializable object; its owner must call Update once per frame.
 * Each call records the raw rate. Once updateInterval seconds have passed, it publishes the mean
 * of the per-frame rates collected since the last publish, a two-decimal label and a traffic-light
 * colour, then starts a new interval.
 */
using UnityEngine;
  
namespace Norvatia
{
  // FPS COUNTER 
  [System.Serializable]
  public class FPSCounter
  {
    private static Color GOODFPSCOLOR = Color.green;
    private static Color AVGFPSCOLOR = Color.yellow;
    private static Color BADFPSCOLOR = Color.red;

    public float CurrentRawFPS { get; protected set; }
    public float CurrentFPS { get; protected set; }
    public string CurrentFPSString { get; protected set; }
    public Color CurrentFPSColor { get; protected set; }

    /// <summary>
    /// The constructor and each reset copy this into timeleft, so a change applies from the next
    /// interval.
    /// </summary>
    public float updateInterval = 0.5f;
    private float accum = 0;
    private int frames = 0;
    private float timeleft;
    
    public FPSCounter()
    {
      timeleft = updateInterval;
      
      CurrentRawFPS = 0f;
      CurrentFPS = 0f;
      CurrentFPSString = "0";
      CurrentFPSColor = GOODFPSCOLOR;
    }
  
    public void Update()
    {
      //Calculate
      timeleft -= Time.deltaTime;
      // Time.deltaTime is scaled by timeScale, so this term is the unscaled rate: 60 real frames
      // per second at timeScale 0.5 gives a deltaTime of about 1/120 and a term of 60. The raw
      // value below is not compensated this way.
      accum += Time.timeScale/Time.deltaTime;
      frames++;
      
      // RAW
      CurrentRawFPS = 1.0f/Time.deltaTime;

      //Check for timeleft
      if(timeleft <= 0.0)
      {
        //Set new FPS    
        CurrentFPS = accum/frames;
        // The mean of per-frame rates, not frames over time: one frame at 100 FPS and one at 50
        // FPS average to 75.
        CurrentFPSString = string.Format("{0:F2} FPS", CurrentFPS);
        
        // check color
        if(CurrentFPS < 10.0f)
        {
          // Below 10 is red, 10 up to 30 is yellow, and 30 and above is green.
          CurrentFPSColor = BADFPSCOLOR; 
        }
        else if(CurrentFPS < 30.0f)
        {
          CurrentFPSColor = AVGFPSCOLOR; 
        }
        else
        {
          CurrentFPSColor = GOODFPSCOLOR; 
        }

        //Reset parameter
        timeleft = updateInterval;
        accum = 0.0F;
        frames = 0;
      }
    }
  }
}
