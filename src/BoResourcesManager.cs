/*
 * Keeps the four survival stats and shows them as text counters. Awake restores the stats and the
 * camp flag from the shared save file, and Start builds the name-keyed lookup tables that
 * AddResource needs. Stat names from callers go through StatAliasMapper before lookup. AddResource
 * raises the static OnResourceModified event, which resource widgets listen to. Save writes the
 * same five keys that Awake reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class handling the state of the resources bar.
/// </summary>

public class BoResourcesManager : SaveableManagerBase<BoResourcesManager>
{
	[SerializeField]
	private SimpleValue healthResource = new(0, 99);

	[SerializeField]
	private SimpleValue satietyResource = new(0, 99);

	[SerializeField]
	private SimpleValue staminaResource = new(0, 99);

	[SerializeField]
	private SimpleValue moraleResource = new(0, 99);

	[SerializeField]
	private Text healthCounter;

	[SerializeField]
	private Text satietyCounter;

	[SerializeField]
	private Text staminaCounter;

	[SerializeField]
	private Text moraleCounter;

	[SerializeField]
	private ToastWindow toastWindow;

	[SerializeField]
	private Transform resourcesPanel;

	[SerializeField]
	private GameObject floatingTextPrefab;

	[SerializeField]
	private AudioClip resourceGainClip;

	[SerializeField]
	private AudioClip resourceLostClip;

	/// <summary>
	/// Keyed by the internal stat names. Each entry adds an amount to the matching field; the table
	/// is built in Start.
	/// </summary>
	private Dictionary<string, Action<int>> updaters;

	/// <summary>
	/// Holds the SimpleValue instances present when Start runs, which are the restored ones,
	/// because Awake replaces them first.
	/// </summary>
	private Dictionary<string, SimpleValue> resourcesPerStat;

	public Sprite HealthResourceChoiceSprite;

	public Sprite SatietyResourceChoiceSprite;

	public Sprite StaminaResourceChoiceSprite;

	public Sprite MoraleResourceChoiceSprite;

	public Sprite UnknownResourceChoiceSprite;

	public Button CampButton;

	public string CampEventId;

	public Animator AnimationController;

	private bool campIsSet = false;

	/// <summary>
	/// Raised with the caller's original stat name, before alias mapping, so listeners compare
	/// against that name.
	/// </summary>
	public static event Action<string, int> OnResourceModified;

	/// <summary>
	/// The five keys are written together by Save, so finding campIsSet is taken to mean the four
	/// stat values are present too. The save manager's file must already exist when this Awake
	/// runs.
	/// </summary>
	protected override void Awake()
	{
		ES3File file = ManagerBase<BoSaveLoadManager>.Instance.SaveFile;

		if (file.KeyExists("campIsSet"))
		{
			campIsSet = file.Load<bool>("campIsSet");
			healthResource = new SimpleValue(file.Load<float>("healthResource"), 99);
			satietyResource = new SimpleValue(file.Load<float>("satietyResource"), 99);
			staminaResource = new SimpleValue(file.Load<float>("staminaResource"), 99);
			moraleResource = new SimpleValue(file.Load<float>("moraleResource"), 99);
		}

		// Runs in every case, so the counters show either the restored values or the defaults.
		UpdateCounters();
	}

	/// <summary>
	/// Until this runs, both tables are null, so AddResource called earlier throws.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		updaters = new Dictionary<string, Action<int>>
		{
			{ "health", (int amount) => healthResource.Value += amount },
			{ "satiety", (int amount) => satietyResource.Value += amount },
			{ "stamina", (int amount) => staminaResource.Value += amount },
			{ "morale", (int amount) => moraleResource.Value += amount }
		};

		resourcesPerStat = new Dictionary<string, SimpleValue>
		{
			{ "health", healthResource },
			{ "satiety", satietyResource },
			{ "stamina", staminaResource },
			{ "morale", moraleResource }
		};
	}

	/// <summary>
	/// An unknown internal name throws KeyNotFoundException from the table lookup.
	/// </summary>
	public void AddResource(string statName, int amount)
	{
		string internalStatName = StatAliasMapper.Map(statName);
		// A loss applied to a stat already at zero raises no event and plays no sound. For
		// example, health 0 with amount -3 gives false; health 0 with amount +2 gives true.
		bool eventNecessary = resourcesPerStat[internalStatName].Value != 0 || amount >= 0;

		// The change is applied and the counters refresh even when no event follows.
		updaters[internalStatName].Invoke(amount);
		UpdateCounters();

		if (OnResourceModified is not null && eventNecessary)
		{
			OnResourceModified.Invoke(statName, amount);

			// An amount of zero counts as a gain and plays the gain clip.
			if (amount < 0)
			{
				ManagerBase<AudioManager>.Instance.PlayUnique(resourceLostClip);
			}
			else
			{
				ManagerBase<AudioManager>.Instance.PlayUnique(resourceGainClip);
			}
		}
	}

	/// <summary>
	/// True when the stat is at least amount; with lessThan, true when it is at most amount instead.
	/// For example, health 5 and amount 10 gives false, or true with lessThan. "any" sums all four
	/// stats; unknown names give false.
	/// </summary>
	public bool HasResource(string statName, int amount, bool lessThan = false)
	{
		string internalStatName = StatAliasMapper.Map(statName);

		switch (internalStatName)
		{
			case "health":
				if (!lessThan && healthResource.Value >= amount)
				{
					return true;
				}

				return lessThan && healthResource.Value <= amount;
			case "satiety":
				if (!lessThan && satietyResource.Value >= amount)
				{
					return true;
				}

				return lessThan && satietyResource.Value <= amount;
			case "stamina":
				if (!lessThan && staminaResource.Value >= amount)
				{
					return true;
				}

				return lessThan && staminaResource.Value <= amount;
			case "morale":
				if (!lessThan && moraleResource.Value >= amount)
				{
					return true;
				}

				return lessThan && moraleResource.Value <= amount;
			case "any":
				float resourcesCount = healthResource.Value + satietyResource.Value + staminaResource.Value + moraleResource.Value;

				if (!lessThan && resourcesCount >= amount)
				{
					return true;
				}

				return lessThan && resourcesCount <= amount;
		}

		return false;
	}

	/// <summary>
	/// The first call queues the camp event to run next, disables the button animation and sets its
	/// tooltip. Later calls only show the toast until EnableCampEvent clears the flag.
	/// </summary>
	public void ForceCampEvent()
	{
		if (!campIsSet)
		{
			ManagerBase<BoRegionBasedEventQueueEx>.Instance.EnqueueToExecuteNext(CampEventId);
			AnimationController.SetBool("Disabled", true);
			CampButton.GetComponent<TooltipEntry>().SetText("Camp will be set soon...");
			campIsSet = true;
			toastWindow.Show();
		}
		else
		{
			toastWindow.Show();
		}
	}

	public void EnableCampEvent()
	{
		AnimationController.SetBool("Disabled", false);
		CampButton.GetComponent<TooltipEntry>().SetText("Set a camp.");
		campIsSet = false;
	}

	/// <summary>
	/// Any name that does not map to one of the four stats gets the unknown-resource sprite.
	/// </summary>
	public Sprite GetResourceIcon(string statName)
	{
		string internalStatName = StatAliasMapper.Map(statName);

		switch (internalStatName)
		{
			case "health":
				return HealthResourceChoiceSprite;
			case "satiety":
				return SatietyResourceChoiceSprite;
			case "stamina":
				return StaminaResourceChoiceSprite;
			case "morale":
				return MoraleResourceChoiceSprite;
		}

		return UnknownResourceChoiceSprite;
	}

	/// <summary>
	/// These key names must match the ones read in Awake.
	/// </summary>
	public override void Save()
	{
		ES3File file = ManagerBase<BoSaveLoadManager>.Instance.SaveFile;

		file.Save("campIsSet", campIsSet);
		file.Save("healthResource", healthResource.Value);
		file.Save("satietyResource", satietyResource.Value);
		file.Save("staminaResource", staminaResource.Value);
		file.Save("moraleResource", moraleResource.Value);
	}

	private void UpdateCounters()
	{
		// F0 rounds to whole numbers, so 12.6 is shown as 13.
		healthCounter.text = $"{healthResource.Value:F0}";
		satietyCounter.text = $"{satietyResource.Value:F0}";
		staminaCounter.text = $"{staminaResource.Value:F0}";
		moraleCounter.text = $"{moraleResource.Value:F0}";
	}

	private void ShowFloatingText(string statName, int amount)
	{
		GameObject go = Instantiate(floatingTextPrefab, resourcesPanel.position, Quaternion.identity, resourcesPanel);
		TextMesh mesh = go.GetComponent<TextMesh>();
		// Amounts of 1 or more get "+" and all others get "-", so -4 reads "-4" followed by the
		// localized stat name, and 0 reads "-0".
		mesh.text = $"{(amount >= 1 ? "+" : "-")}{Mathf.Abs(amount)} {ManagerBase<LocalizationManager>.Instance.GetLocalizedString(statName)}";
	}
}
