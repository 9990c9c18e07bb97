/*
 * Keeps one app request's request ID, Facebook ID and ActionType; the constructor fixes them and
 * the three getters only read them back.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookAppRequest
{
	string requestid = "";
	string fbid = "";
	ActionType actionType = ActionType.NONE;

	public FacebookAppRequest (string requestid, string fbid, ActionType actionType)
	{
		this.requestid = requestid;
		this.fbid = fbid;
		this.actionType = actionType;
	}

	public string GetRequestID ()
	{
		return requestid;
	}

	public string GetFacebookID ()
	{
		return fbid;
	}

	public ActionType GetActionType ()
	{
		return actionType;
	}

}
