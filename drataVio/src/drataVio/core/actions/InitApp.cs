/*
 * Builds the startup request from the device identity, platform, language, app version and socket
 * ID. It also sends the highest stored message ID for each of the three chat channels. On success
 * the token from the reply is passed to deviceIdentifier.MaybeUpdate.
 */
using drataVio.models;
using drataVio.models.chat;
using drataVio.models.types;
using Application = UnityEngine.Application;

namespace drataVio.core.actions
{
    public sealed class InitApp : AbstractAction<InitApp.Result>
    {
        public InitApp(string socketID, string accessToken = "") : base("initApp")
        {
            var deviceIdentifier = App.instance.deviceIdentifier;

            AddField("udid", deviceIdentifier.GetUdid());
            AddField("udidType", deviceIdentifier.GetUdidType());
            // The Unity RuntimePlatform value is sent as its integer, while platformName comes
            // from the device identifier.
            AddField("platform", (int)Application.platform);
            AddField("platformName", deviceIdentifier.GetPlatformName());
            AddField("deviceInfos", JsonHelper.Serialize(deviceIdentifier.GetAdditionalDeviceInfos()));
            AddField("token", deviceIdentifier.GetToken());
            AddField("lang", App.Culture.TwoLetterISOLanguageName);
            AddField("v", App.APP_VERSION);

            AddField("socketID", socketID);
            // Both drataVio.models.chat and drataVio.models.types are imported and each has a Chat
            // type, so the full names are needed here.
            AddField("langMessageID", drataVio.models.chat.Chat.GetMaxMessageID(drataVio.models.types.Chat.Channel.lang));
            AddField("globalMessageID", drataVio.models.chat.Chat.GetMaxMessageID(drataVio.models.types.Chat.Channel.@global));
            AddField("groupMessageID", drataVio.models.chat.Chat.GetMaxMessageID(drataVio.models.types.Chat.Channel.group));

            // With the default empty token no accessToken field is sent at all.
            if (!string.IsNullOrEmpty(accessToken))
            {
                AddField("accessToken", accessToken);
            }
        }

        protected override void OnSuccess(InitApp.Result result)
        {
            App.instance.deviceIdentifier.MaybeUpdate(result.token);
        }

        public sealed class Result : AResult
        {
            public string token;
        }
    }
}
