/*
 * Routes a notification's user data to a screen: the "open" value picks the case, and each action
 * is queued on GameController.startPromise so it runs once that promise resolves. Values that
 * match no case do nothing.
 */
using System.Collections.Generic;

public static class UTNotificationHelper
{
	public static void Init()
	{
    }

    private static void HandleOpen(IDictionary<string, string> userData)
    {
        // Reading "open" with the indexer expects the key to be present, unlike the optional keys
        // below, which are read with TryGetValue.
        string openType = userData["open"];
        switch (openType)
        {
            case "profile":
                string userIdStr;
                // A missing userID only logs, while an unparsable one logs and returns.
                if (!userData.TryGetValue("userID", out userIdStr))
                {
                    UnityEngine.Debug.LogError("expected userID within notification userData");
                    break;
                }
                int userID;
                if (!int.TryParse(userIdStr, out userID))
                {
                    UnityEngine.Debug.LogError("couldn't parse userID = " + userIdStr);
                    return;
                }

                scene.GameController.startPromise
                    .Then(() => drataVio.models.profiles.UserHelpers.DisplayProfile(userID))
                    .Done();
                break;

            case "battleReports":
                scene.GameController.startPromise
                    .Then(prefabs.Fullscreen.Show<prefabs.battleReports.BattleReportsPageController>)
                    .Done();
                break;

            case "groupWar":
                scene.GameController.startPromise
                    .Then(() =>
                    {
                        // Users without a group get nothing; otherwise the map is opened first if
                        // it is not active, then the group war region is opened.
                        if (!drataVio.models.Models.user.hasGroup)
                        {
                            return;
                        }

                        if (!scene.Controllers.map.IsActive())
                        {
                            scene.GameController.instance.ToggleMap();
                        }

                        scene.Controllers.map.OpenGroupWarRegion();
                    })
                    .Done();
                break;

            case "outpost":
                string wareType;
                if (!userData.TryGetValue("wareType", out wareType))
                {
                    UnityEngine.Debug.LogError("expected wareType within notification userData");
                    break;
                }

                // wareType is captured by the lambda and passed to the outposts page when it is
                // shown.
                scene.GameController.startPromise
                    .Then(() => prefabs.Fullscreen.Show<prefabs.OutpostsPageController>(p => p.SetType(wareType)))
                    .Done();
                break;

            case "payment":
                scene.GameController.startPromise
                    .Then(() => scene.ui.UiController.overlay.ShowCoinShop(false))
                    .Done();
                break;
        }
    }
}
