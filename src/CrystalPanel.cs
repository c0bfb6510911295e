/*
 * Runs a tap-to-break crystal that ends in summoning a hero. Init stores the cost and which hero
 * or group to draw from, spawns the crystal view in front of the main camera and hides the
 * surrounding UI. Each click away from the close button plays a sound and advances ResolveTap
 * through seven steps of cracks, glows and faster charging. The last step starts ExplodeCrystal,
 * which closes the panel, spends the resources and summons the hero; closing early spends nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;
using DG.Tweening;

public class CrystalPanel : MonoBehaviour 
{
	public UILabel breakLabel;
	public GameObject closeButton;
	public GameObject crystalPrefab;
	private GameObject crystalView;
	private List<int> cracks = new List<int>();

	private CrystalMembers crystal;
	private ViewManager vm;
	private PlayerManager pm;
	private float currHealth;
	private float maxHealth;
	private string summonName;
	private int benchIndex;
	private bool buttonHovered = false;
	private Dictionary<string, int> resources;
	private int goldCost;
	private bool groupMode;
	private int step = 0;

	/// <summary>
	/// A benchIndex of -1 removes no bench member before summoning. groupMode chooses between a
	/// group draw and a hero fetched by name.
	/// </summary>
	public void Init(string summonName, Dictionary<string, int> resources, int goldCost, bool groupMode = true, int benchIndex = -1)
	{
		buttonHovered = false;
		this.summonName = summonName;
		this.resources = resources;
		this.goldCost = goldCost;
		this.groupMode = groupMode;
		this.benchIndex = benchIndex;
		maxHealth = 25.0f;
		currHealth = maxHealth;
		vm = Singleton<GameManager>.Instance.viewManager;
		pm = Singleton<GameManager>.Instance.playerManager;

		breakLabel.text = Singleton<StringsFactory>.Instance.GetString("MSG_BREAK_CRYSTAL");
		
		Vector3 camPos = Camera.main.transform.position + new Vector3(0, 0, 5);
		crystalView = Object.Instantiate(crystalPrefab, camPos, Quaternion.identity);
		crystal = crystalView.GetComponent<CrystalMembers>();

		CrystalCharge(new Color(1, 1, 1, 0.5f), 0.5f);

		for(int i = 1; i <= 7; i++)
		{
			cracks.Add(i);
		}

		InitCloseButton();
		HideUI();
	}

	public void InitCloseButton()
	{
		UIEventListener closeListener = UIEventListener.Get(closeButton);
		
		if(closeListener)
		{
			closeListener.onPress = delegate(GameObject go, bool pressed)
			{
				if(pressed)
				{
					// do nothing
				}
				else
				{
					Close();
					vm.ShowSummonPanel();
				}
			};

			// The hover flag stops a click on the close button from also counting as a tap on the
			// crystal in Update.
			closeListener.onHover = delegate(GameObject go, bool hovered)
			{
				buttonHovered = hovered;
			};
		}
	}
	
	void Update ()
	{
		if(Input.GetMouseButtonDown(0) && !buttonHovered)
		{
			// Unity's integer Random.Range excludes its upper bound, so the index is 0, 1 or 2 and
			// exactly one sound plays.
			int sfxIndex = Random.Range(0, 3);

			if(sfxIndex == 0) 
			{
				SFXManager.Instance.Play("Crystal1", 1.0f);
			}
			if(sfxIndex == 1) 
			{
				SFXManager.Instance.Play("Crystal2", 1.0f);
			}
			if(sfxIndex == 2) 
			{
				SFXManager.Instance.Play("Crystal3", 1.0f);
			}

			if(step < 7)
			{
				ResolveTap();
			}
		}
	}
	
	private void ResolveTap()
	{
		// With 25 health the seven steps land on taps 1, 3, 8, 13, 18, 23 and 25. For example, tap
		// 3 leaves 22, the first value at or under 22.5. Since only one branch runs, each tap
		// advances at most one step.
		currHealth--;

		if (currHealth > maxHealth * 0.9f && step == 0)
		{
			CrackCrystal();
			CrystalCharge(new Color(1, 1, 1, 0.6f), 0.65f);
			step++;
		}
		
		else if(currHealth <= maxHealth * 0.9f && step == 1)
		{
			CrackCrystal();
			crystal.glow1.SetActive(true);
			step++;
		}

		else if(currHealth <= maxHealth * 0.7f && step == 2)
		{
			CrackCrystal();
			CrystalCharge(new Color(1, 1, 1, 0.7f), 0.8f);
			step++;
		}
		
		else if(currHealth <= maxHealth * 0.5f && step == 3)
		{
			CrackCrystal();
			crystal.glow2.SetActive(true);
			step++;
		}
		
		else if(currHealth <= maxHealth * 0.3f && step == 4)
		{
			CrackCrystal();
			CrystalCharge(new Color(1, 1, 1, 0.8f), 0.95f);
			step++;
		}
		
		else if(currHealth <= maxHealth * 0.1f && step == 5)
		{
			CrackCrystal();
			crystal.glow3.SetActive(true);
			step++;
		}
		
		else if(currHealth <= 0 && step == 6)
		{
			CrackCrystal();
			StartCoroutine("ExplodeCrystal");
			CrystalCharge(new Color(1, 1, 1, 0.9f), 1.15f);
			step++;
			return;
		}

		// Every tap except the final one shakes the crystal, including taps that crack it. The
		// final tap returns early because ExplodeCrystal runs its own long shake.
		ShakeCrystal ();
	}

	private void CrystalCharge(Color newCol, float newSpeed)
	{
		// Both values rise over the sequence: alpha from 0.5 to 1.0 and time scale from 0.5 to
		// 1.75.
		crystal.crystalCharge.skeleton.SetColor(newCol);
		crystal.crystalCharge.timeScale = newSpeed;
	}

	private void ShakeCrystal()
	{
		crystalView.transform.DOShakePosition(0.2f, 0.75f, 500, 100f, false);
	}

	private void CrackCrystal()
	{
		if(cracks.Count > 0)
		{
			// Crack names 1 to 7 give one per step, and removing the chosen name means none
			// repeats. With the list empty, the current animation is left as it is.
			int random = Random.Range(0, cracks.Count);
			crystal.crystalCrack.AnimationName = cracks[random].ToString();
			cracks.RemoveAt(random);
		}
	}

	IEnumerator ExplodeCrystal()
	{
		// This 5 second shake matches the waits below (1.5 + 1.5 + 1 + 1 seconds), so the crystal
		// shakes until Close.
		crystalView.transform.DOShakePosition(5f, 0.75f, 500, 100f, false);
		crystal.crystalCrack.AnimationName = "full";
		yield return new WaitForSeconds(1.5f);
		crystal.glow4.SetActive(true);

		CrystalCharge(new Color(1, 1, 1, 1.0f), 1.35f);

		yield return new WaitForSeconds(1.5f);
		crystal.glow5.SetActive(true);

		CrystalCharge(new Color(1, 1, 1, 1.0f), 1.75f);

		yield return new WaitForSeconds(1f);
		
		crystal.whiteout.gameObject.SetActive(true);
		float scaleFactor = 0.0f;
		// The tween only sets the timing: each update adds 1 to the whiteout's x and y scale, so
		// its final size depends on how many frames run in that second.
		DOTween.To(()=> scaleFactor, n=> scaleFactor = n, 1f, 1.0f)
			.OnUpdate(()=> crystal.whiteout.scale += new Vector3(1f, 1f, 0f));

		yield return new WaitForSeconds(1f);

		Close();
		UseResource();
		SummonHero();
	}
	
	private void SummonHero()
	{
		VoidDelegate PostSummonRoutine = delegate()
		{
			Singleton<GameManager>.Instance.viewManager.ShowSummonPanel();
		};

		PartyMember summonedMember = null;

		if(benchIndex != -1)
		{
			Singleton<GameManager>.Instance.partyManager.RemoveMemberFromBench(benchIndex);
		}

		if(groupMode)
		{
			GoogleAnalyticsHelper.SummoningEvent(summonName);
			summonedMember = Singleton<PartyFactory>.Instance.SummonByGroup(summonName);
		}
		else
		{
			summonedMember = Singleton<PartyFactory>.Instance.GetPartyMember(summonName);
		}

		int index = Singleton<GameManager>.Instance.partyManager.GetBenchIndex(summonedMember.name);
		bool isDuplicate = false;

		// A hero already on the bench is not added again. Instead the bench copy gains 50 level
		// experience and is shown with the duplicate flag.
		if(index != -1)
		{
			Singleton<GameManager>.Instance.partyManager.memberBench[index].levelExp += 50f;
			summonedMember = Singleton<GameManager>.Instance.partyManager.memberBench[index];
			isDuplicate = true;
		}
		else
		{
			Singleton<GameManager>.Instance.partyManager.AddMemberToBench(summonedMember);
		}

		GameObject summonPrefab = Resources.Load("Prefabs/GUI/HeroProfilePanel") as GameObject;
		GameObject summonScreen = Singleton<GameManager>.Instance.viewManager.AddPanel(summonPrefab, false, false);
		HeroProfilePanel profile = summonScreen.GetComponent<HeroProfilePanel>();
		profile.Init(summonedMember, isDuplicate);
		profile.InitConfirmButton(PostSummonRoutine);
	}

	private void UseResource()
	{
		if(resources != null)
		{
			foreach(KeyValuePair<string, int> resource in resources)
			{
				int resourceCount = pm.GetItemCount(resource.Key);
				// Each item is charged at most what the player holds: needing 5 with 3 owned
				// consumes 3, and with 0 owned nothing is consumed. Gold is charged afterwards in
				// full.
				int consumeCount = (resource.Value > resourceCount) ? resourceCount : resource.Value;

				if(consumeCount > 0)
				{
					pm.ConsumeItem(resource.Key, consumeCount, true);
				}
			}
		}

		pm.UseResource("Gold", goldCost);
	}

	private void Close()
	{
		ShowUI();
		Destroy(crystalView);
		vm.RemovePanel(gameObject);
	}

	public void ShowUI()
	{
		vm.ShowMissionsPanel();
		NGUITools.SetActiveSelf(vm.rightPopupPanel.baseObject, true);
	}

	public void HideUI()
	{
		vm.HideMissionsPanel();
		NGUITools.SetActiveSelf(vm.rightPopupPanel.baseObject, false);
	}
}
