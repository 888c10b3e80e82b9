/*
 * Holds a list of unlock identifiers, which starts out empty.
 */
using Happy.Feedback_;
using System.Collections.Generic;


public class UnlockData
{
	public List<string> unlockIdentifiers;

    public UnlockData()
    {
		unlockIdentifiers = new List<string>(0);
    }
}
