/*
 * Stores four serializable edge values in the order top, right, bottom, left, which the
 * constructor takes in the same order.
 */
using UnityEngine;

[System.Serializable()]
public class BoxModel
{
    #region Data Members
    public float top, right, bottom, left;
    #endregion

    #region Constructors
    public BoxModel(float top, float right, float bottom, float left)
    {
        this.top = top;
        this.right = right;
        this.bottom = bottom;
        this.left = left;
    }
    #endregion
}
