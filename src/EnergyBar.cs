/*
 * Shows an energy tooltip while the bar is held. A press removes any earlier tooltip, adds a new
 * one and fills it. Update then refills it every frame while one exists, so the countdown stays
 * current. TooltipTimers builds the text: a full-energy message when the player has no energy
 * timer, otherwise the time to the next point and the time to the cap.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnergyBar : MonoBehaviour 
{
	public GameObject tooltipPrefab;
	private Tooltip infoTooltip;
	private ViewManager vm;
	private PlayerManager pm;
	private Tooltip tooltip;

	void Start ()
	{
		vm = Singleton<GameManager>.Instance.viewManager;
		pm = Singleton<GameManager>.Instance.playerManager;
		InitEnergyTooltip();
	}

	void Update()
	{
		if(infoTooltip != null)
		{
			TooltipTimers();
		}
	}

	public void InitEnergyTooltip()
	{
		UIEventListener listener = UIEventListener.Get(gameObject);

		if(listener)
		{
			listener.onPress = delegate(GameObject go, bool pressed)
			{
				if(pressed)
				{
					// Removing the old tooltip first keeps only one on screen for each press.
					if(infoTooltip != null)
					{
						vm.RemovePanel(infoTooltip.gameObject);
					}

					GameObject tooltipObj = vm.AddPanel(tooltipPrefab, false, false);
					tooltip = tooltipObj.GetComponent<Tooltip>();
					TooltipTimers();
				}
				else
				{
					if(tooltipPrefab != null)
					{
						vm.RemovePanel(infoTooltip.gameObject);
					}
				}
			};
		}
	}

	private void TooltipTimers()
	{
		Vector3 anchorPos = transform.position;
		string rechargeLabel = string.Empty;
		string timerLabel = string.Empty;
		
		// A null energyTimer is treated as full energy, so a fixed recharge text is shown instead
		// of a countdown.
		if(pm.energyTimer == null)
		{
			timerLabel += Singleton<StringsFactory>.Instance.GetString("MSG_ENERGY_FULL");
			rechargeLabel += Singleton<StringsFactory>.Instance.GetString("MSG_ENERGY_RECHARGE") + " " + 3f.ToString() + " " + Singleton<StringsFactory>.Instance.GetString("UI_MINUTES");
		}
		else
		{	
			TimeSpan timeSpan = TimeSpan.FromSeconds(pm.energyTimer.GetRemainingTime());

			rechargeLabel = Singleton<StringsFactory>.Instance.GetString("MSG_ENERGY_TOTAL") + " ";
			
			// Each point missing up to the level's cap takes 180 seconds; the elapsed part of the current
			// point is then subtracted. Example: cap 50, 48 energy, 1:00 left gives 360 - 120 = 240 s, 4 minutes.
			float minutesRecharge = (MathUtil.GetPlayerEnergy(pm.level) - pm.GetResourceCount("Energy")) * Constants.RECHARGE_TIME;
			minutesRecharge -= Constants.RECHARGE_TIME - ((timeSpan.Minutes * 60) + timeSpan.Seconds);
			minutesRecharge /= 60;
			
			// For example, 250 minutes gives 4 hours and 10 minutes, written as 04:10.
			float hours = Mathf.FloorToInt(minutesRecharge / 60);
			minutesRecharge -= (hours * 60);
			minutesRecharge = Mathf.FloorToInt(minutesRecharge);
			
			if(hours < 10)
			{
				rechargeLabel += '0';
			}
			
			rechargeLabel = rechargeLabel + hours.ToString() + ':';
			
			if(minutesRecharge < 10)
			{
				rechargeLabel += '0';
			}
			
			rechargeLabel += minutesRecharge;
			
			// The next-point timer always shows 00 hours, then the current point's remaining
			// minutes and seconds, each padded to two digits.
			timerLabel = Singleton<StringsFactory>.Instance.GetString("MSG_ENERGY_TIMER") + " " + "00" + ":";
			
			if(timeSpan.Minutes > 0)
			{
				if(timeSpan.Minutes < 10)
				{
					timerLabel += '0';
				}
				
				timerLabel += timeSpan.Minutes.ToString();
				minutesRecharge -= timeSpan.Minutes;
			}
			else
			{
				timerLabel += "00";
			}
			
			// The seconds added to both labels come from the current point's remaining time, so
			// both labels end in the same seconds.
			if(timeSpan.Seconds > 0)
			{
				timerLabel += ':';
				rechargeLabel += ':';
				
				if(timeSpan.Seconds < 10)
				{
					timerLabel += '0';
					rechargeLabel += '0';
				}
				timerLabel += timeSpan.Seconds.ToString();
				rechargeLabel += timeSpan.Seconds.ToString();
			}
			else
			{
				timerLabel += ":00";
				rechargeLabel += ":00";
			}
		}
		
		List<string> texts = new List<string>();
		texts.Add(Singleton<StringsFactory>.Instance.GetString("UI_ENERGY"));
		texts.Add(timerLabel);
		texts.Add(rechargeLabel);
		tooltip.Init(anchorPos, texts);
		infoTooltip = tooltip;
	}
}
