/*
 * Turns reward notices from Tapjoy's offer wall, Tapjoy videos and AdSystem into a point count
 * raised on the static VideoRewardEvent, and logs each reward through Metrics. Offer-wall rewards
 * pass on the provider's point count. Any video reward with a positive amount grants the fixed
 * VIDEO_AD_REWARD instead. Listeners attach in Start and detach in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class IncentivizedRewards : MonoBehaviour
{
	/// <summary>
	/// Points granted per video, whatever amount the provider reports.
	/// </summary>
	private static int VIDEO_AD_REWARD = 6;
	
	// setup events
	public static event System.Action<int> s_video_reward_event;
	
	/// <summary>
	/// Wraps s_video_reward_event, so subscribing through either name reaches the same delegate.
	/// </summary>
	public static event System.Action<int> VideoRewardEvent
	{
		add
		{
			s_video_reward_event += value;
		}
		remove
		{
			s_video_reward_event -= value;
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	
	void Start()
	{
		TapjoyAdapter.OnTapjoyPointsAwardedEvent += tapjoy_offer_wall_reward_listener;
		TapjoyAdapter.OnVideoCompletedEvent += tapjoy_video_reward_listener;
		AdSystem.OnRewardGrantedEvent += video_ad_reward_listener;
	}
	
	void OnDestroy()
	{
		TapjoyAdapter.OnTapjoyPointsAwardedEvent -= tapjoy_offer_wall_reward_listener;
		TapjoyAdapter.OnVideoCompletedEvent -= tapjoy_video_reward_listener;
		AdSystem.OnRewardGrantedEvent -= video_ad_reward_listener;
	}
	
	private void tapjoy_offer_wall_reward_listener(int points_available)
	{
		// The player gets exactly the offered points. The same number is sent as the value of a
		// separate RewardValue metric before the detailed Reward metric.
		give_reward(points_available);
		
		Metrics.track_event(new MetricEventData("RewardValue", "Monetization", "Incentivized", points_available));
		
		Dictionary<string, string> reward_parameters = new Dictionary<string, string>();
		reward_parameters.Add("Provider", "TapjoyOfferWall");
		reward_parameters.Add("RewardAmount", points_available.ToString());
		reward_parameters.Add("Machine", Application.loadedLevelName);
		Metrics.track_event(new MetricEventData("Reward", "Monetization", "Incentivized", reward_parameters));
	}

	// Tapjoy spends a video's points on the server like the offer wall's; the player gets the video reward, as for other videos
	private void tapjoy_video_reward_listener(string provider_name, int points_available)
	{
		RewardGrantedInfo info = new RewardGrantedInfo(provider_name, points_available);
		video_ad_reward_listener(ref info);
	}

	private void video_ad_reward_listener(ref RewardGrantedInfo info)
	{
		// A zero or negative amount grants nothing but is still logged. For example, a reported 50
		// grants 6 and a reported 0 grants none.
		if(info.m_reward_amount > 0)
		{
			give_reward(VIDEO_AD_REWARD);
		}

		Dictionary<string, string> reward_parameters = new Dictionary<string, string>();
		reward_parameters.Add("Provider", info.m_provider_name);
		reward_parameters.Add("RewardAmount", info.m_reward_amount.ToString());
		reward_parameters.Add("Machine", Application.loadedLevelName);
		Metrics.track_event(new MetricEventData("Reward", "Monetization", "Incentivized", reward_parameters));
	}
	
	// Utility
	public static void give_reward(int points)
	{
		// With no subscribers the points are dropped.
		if(s_video_reward_event != null)
		{
			s_video_reward_event(points);
		}
	}
}
