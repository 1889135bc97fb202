/*
 * A menu action that shows Google Play achievements. When the local user isn't authenticated, it
 * authenticates first, passes the result to setConnected, and shows achievements only on success.
 */
using UnityEngine;

public class GooglePlayAction : MenuAction
{
    void Awake()
    {
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public override void execute()
    {
        base.execute();
        if (Social.localUser.authenticated)
            GooglePlayManager.instance.showAchievements();
        else
            GooglePlayManager.instance.authenticate(delegate(bool result)
        {
            GooglePlayManager.instance.setConnected(result);
            if (result)
            {
                GooglePlayManager.instance.showAchievements();
            }
        });
    }
}
