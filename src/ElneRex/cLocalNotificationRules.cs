/*
 * Defines the rule hooks a local notification manager calls, and a sealed rule set that allows a
 * first request only once m_NonFTUEChestOpened is set and never allows a re-request.
 */
using UnityEngine;

namespace ElneRex
{
	public abstract class cLocalNotificationManagerRules : MonoBehaviour
	{
		public abstract void SetupRules();
		public abstract bool PassRulesForFirstRequest();
		public abstract bool PassRulesForReRequest();
	}
}

public sealed class cLocalNotificationRules : ElneRex.cLocalNotificationManagerRules
{
	public override void SetupRules()
	{
	}

	public override bool PassRulesForFirstRequest()
	{
		return Main.CelebrationScreen.m_NonFTUEChestOpened;
	}

	public override bool PassRulesForReRequest()
	{
		return false;
	}
}
