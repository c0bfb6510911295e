/*
 * Base class for levelled artifacts. Subclasses set ResolveRoutine and Revert. LevelUp removes the
 * old bonus first, then raises the level, rescales the values and applies the bonus again.
 */
using UnityEngine;

public class Artifact : InventoryItem 
{
	public int artifactIndex;
	public int level;
	public int tier;
	public int encounter;
	public int cost;

	public Artifact(string id) : base(id)
	{
		level = 1;
		cost = 1;
		tier = 1;
		encounter = 1;
	}

	public virtual void Update()
	{
	}

	public virtual Artifact Copy()
	{
		Artifact copy = new Artifact(id);
		CopyAttributes(this, copy);
		return copy;
	}

	/// <summary>
	/// Level, tier and encounter are not copied, so a copy keeps 1 for each from the constructor.
	/// </summary>
	public static void CopyAttributes(Artifact source, Artifact dest)
	{
		dest.spriteName = source.spriteName;
		dest.index = source.index;
		dest.artifactIndex = source.artifactIndex;
		dest.cost = source.cost;
	}

	public VoidDelegate Revert;

	public virtual void UpdateValues()
	{
	}

	public virtual void LevelUp()
	{
		Revert();
		level++;

		UpdateValues();
		ResolveRoutine();
	}
}
