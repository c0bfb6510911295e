using UnityEngine;
using CsvHandler;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Reads the Items table (id, type, spriteName, stackable, then pairs) and builds a new item for an
/// id each time one is asked for. The type is Consumable (pair: resource to add and the amount),
/// Equipment (pairs: equipType and tier, then bonuses such as Dps, 3) or an artifact class
/// (pairs: field and value, e.g. reduction, 0.05).
/// </summary>
public class ItemFactory : Singleton<ItemFactory>
{
	private Dictionary<string, CsvRow> items;

	public void Init()
	{
		items = new Dictionary<string, CsvRow>();
		TextAsset itemResource = Resources.Load("InputFiles/Items") as TextAsset;
		CsvAssetReader reader = new CsvAssetReader(itemResource.text);
		CsvRow row = new CsvRow();

		bool isHeader = true;
		int rowIndex = 0;
		while (reader.ReadRow(row))
		{
			string fileRowIndexInfo = "InputFiles/Items: Row " + rowIndex;
			rowIndex++;

			if (isHeader)
			{
				isHeader = false;
				continue;
			}
			if (row.Count == 0 || string.IsNullOrEmpty(row[0].Trim()))
			{
				continue;
			}
			CsvRow entry = new CsvRow();
			for (int i = 0; i < row.Count; i++)
			{
				entry.Add(reader.ReadColWithCheck(row[i], "column " + i, fileRowIndexInfo));
			}
			items[entry[0]] = entry;
		}
		if (items.Count == 0)
		{
			Debug.LogError("No data read for ItemFactory.Init! Please check the file 'InputFiles/Items'.");
		}
	}

	/// <summary>
	/// A new item for the id, or null when the id is no item (a resource such as Gold).
	/// </summary>
	public InventoryItem GetItem(string id)
	{
		CsvRow row;
		if (!items.TryGetValue(id, out row))
		{
			return null;
		}

		InventoryItem item;
		switch (row[1])
		{
			case "Consumable":
			item = new InventoryItem(id);
			if (row.Count > 5)
			{
				string effect = row[4];
				float amount = float.Parse(row[5], CultureInfo.InvariantCulture);
				item.ResolveRoutine = delegate()
				{
					GameManager.Instance.playerManager.AddResource(effect, amount);
				};
			}
			break;

			case "Equipment":
			Equipment equipment = new Equipment();
			equipment.id = id;
			equipment.name = Singleton<StringsFactory>.Instance.GetString(id + "_NAME");
			equipment.description = Singleton<StringsFactory>.Instance.GetString(id + "_DESC");
			equipment.equipType = row[4];
			equipment.tier = float.Parse(row[5], CultureInfo.InvariantCulture);
			equipment.bonus = new Dictionary<string, float>();
			for (int i = 6; i + 1 < row.Count; i += 2)
			{
				equipment.bonus[row[i]] = float.Parse(row[i + 1], CultureInfo.InvariantCulture);
			}
			item = equipment;
			break;

			default:
			// The type names the artifact class; each pair sets one of its fields.
			System.Type type = System.Type.GetType(row[1]);
			Artifact artifact = (Artifact)System.Activator.CreateInstance(type, id);
			for (int i = 4; i + 1 < row.Count; i += 2)
			{
				System.Reflection.FieldInfo field = type.GetField(row[i]);
				field.SetValue(artifact, System.Convert.ChangeType(row[i + 1], field.FieldType, CultureInfo.InvariantCulture));
			}
			item = artifact;
			break;
		}
		item.spriteName = row[2];
		item.stackable = row[3] == "true";
		return item;
	}

	/// <summary>
	/// Puts an icon showing the sprite under parent, scaled, and returns it.
	/// </summary>
	public GameObject AddIcon(string spriteName, GameObject parent, float scaleX, float scaleY)
	{
		GameObject icon = new GameObject(spriteName);
		icon.transform.parent = parent.transform;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = new Vector3(scaleX, scaleY, 1f);
		UISprite sprite = icon.AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return icon;
	}
}
