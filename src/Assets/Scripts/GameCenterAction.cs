/*
 * A menu action that deactivates its object on Awake and, when executed, shows Game Center
 * achievements. If the local user isn't authenticated, it authenticates first and shows
 * achievements only if that succeeds.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterAction : MenuAction
{
    void Awake()
    {
        gameObject.SetActive(false);
    }

    public override void execute()
    {
        base.execute();
        if (Social.localUser.authenticated)
            GameCenterManager.instance.showAchievements();
        else
            GameCenterManager.instance.authenticate(delegate(bool result)
            {
                if (result)
                {
                    GameCenterManager.instance.showAchievements();
                }
            });
    }	
}
