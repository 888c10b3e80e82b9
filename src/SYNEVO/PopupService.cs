/*
 * Builds one HappyPopupService on the first Instance read and later reads return it. Initialize
 * runs before it is handed out, because Initialize creates the queue list that ShowPopup appends
 * to.
 */
using UnityEngine;

namespace SYNEVO
{
    public class PopupService
    {
        private static IPopupService serviceInstance = null;

        public static IPopupService Instance
        {
            get
            {
                if (serviceInstance == null)
                {
                    serviceInstance = CreatePopupService();
                }
                return serviceInstance;
            }
        }
        private static IPopupService CreatePopupService()
        {
            HappyPopupService happyPopupService = new HappyPopupService();
            happyPopupService.Initialize();
            return happyPopupService;
        }
    }
}
