/*
 * Parses popup JSON with LitJson into Data. On a JsonException it reports an error and returns the
 * previous Data, which is null if nothing has loaded yet.
 */
using LitJson;
using Happy.Feedback_;

namespace SYNEVO
{
    /// <summary>
    /// Loads popup data from json.
    /// </summary>
    public class PopupController
    {
        public PopupData Data { get; private set; }

        public PopupData LoadData(string json)
        {
            try
            {
                Data = JsonMapper.ToObject<PopupData>(json);
            }
            catch (JsonException)
            {
                Feedback.Error("BackendMessageData", "Cannot parse json to Popup: " + json);
            }
            return Data;
        }

    }
}
