using UnityEngine;

namespace SYNEVO
{
    /// <summary>
    /// The backdrop of the main menu, one per surface in the order of SurfaceType; None (the first)
    /// is the default one.
    /// </summary>
    public class BackgroundSelectorController : Norvatia.SingletonMonoBehaviour<BackgroundSelectorController>
    {
        public GameObject[] backgrounds = new GameObject[0];

        /// <summary>
        /// Shows the backdrop of the surface, or the default one when the surface has none.
        /// </summary>
        public void onBackgroundChange(SurfaceType surface)
        {
            int index = (int)surface < this.backgrounds.Length ? (int)surface : 0;
            for (int i = 0; i < this.backgrounds.Length; i++)
            {
                if (this.backgrounds[i] != null)
                    this.backgrounds[i].SetActive(i == index);
            }
        }
    }
}
