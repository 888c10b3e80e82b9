/*
 * Serializable holder for a list of Modulator objects plus a bypass flag that starts true.
 */
using System.Collections.Generic;


[System.Serializable]
public class ChainModulator 
{	
	protected List<Modulator> modulators = new List<Modulator>();
	public bool bypass = true;
}
