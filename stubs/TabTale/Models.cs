// Stand-in for the maker's shared framework models and their data classes (framework not on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace TabTale
{
	static class DataJson
	{
		// Data classes keep their values in public fields.
		public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
	}

	public interface IStateData
	{
		string GetStateName();
		IStateData Clone();
	}

	// Player state kept in memory and saved as JSON to <EngineHost.DataFolder>/<state name>.json; loaded again on creation.
	public class StateModel<T> where T : class, IStateData, new()
	{
		protected T _data;

		public StateModel()
		{
			string path = FilePath();
			_data = File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), DataJson.Options) : new T();
		}

		string FilePath()
		{
			return Path.Combine(UnityEngine.EngineHost.DataFolder, new T().GetStateName() + ".json");
		}

		protected void Save()
		{
			string path = FilePath();
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(_data, DataJson.Options));
		}

		// A copy of the state, made by the state's own Clone; the model keeps its own until SetState.
		public T GetState()
		{
			return (T)_data.Clone();
		}

		// Replaces the state and saves it.
		public void SetState(T data)
		{
			_data = data;
			Save();
		}
	}

	// Game configuration read from the data file that ships with the game: <AppContext.BaseDirectory>/Data/<T's name without "Data">.json,
	// a JSON array of T. No file means no configs.
	public class ConfigModel<T> where T : class
	{
		protected List<T> _configs;

		public ConfigModel()
		{
			string name = typeof(T).Name;
			if (name.EndsWith("Data")) name = name.Substring(0, name.Length - 4);
			string path = Path.Combine(AppContext.BaseDirectory, "Data", name + ".json");
			_configs = File.Exists(path) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path), DataJson.Options) : new List<T>();
		}

		public List<T> GetAllConfigs()
		{
			return _configs;
		}
	}

	public class GenericPropertyData : ICloneable
	{
		public string id;

		public object Clone()
		{
			return MemberwiseClone();
		}

		public override string ToString()
		{
			return id;
		}
	}

	public class AssetData
	{
		public string id;
		public string value;
	}

	public class ItemConfigData
	{
		public string id;
		public string category;
		public int index;
		public string iapConfigId;
		public List<GenericPropertyData> properties = new List<GenericPropertyData>();
		public List<AssetData> assets = new List<AssetData>();
	}

	public class ItemConfigModel : ConfigModel<ItemConfigData>
	{
		public ItemConfigData GetItem(string id)
		{
			ItemConfigData item = _configs.FirstOrDefault(i => i.id == id);
			if (item == null) throw new KeyNotFoundException("No item config with id '" + id + "'");
			return item;
		}

		public List<ItemConfigData> GetAllItems()
		{
			return _configs;
		}

		public List<ItemConfigData> GetItemsByCategory(Enum category)
		{
			string name = category.ToString();
			return _configs.Where(i => i.category == name).ToList();
		}

		public string GetCategory(string id)
		{
			return GetItem(id).category;
		}

		public int GetIndex(string id)
		{
			return GetItem(id).index;
		}

		public List<AssetData> GetAssets(string id)
		{
			return GetItem(id).assets;
		}
	}

	public class InventoryStateData : IStateData
	{
		public Dictionary<string, int> quantities = new Dictionary<string, int>();

		public string GetStateName()
		{
			return "InventoryState";
		}

		public IStateData Clone()
		{
			InventoryStateData state = new InventoryStateData();
			state.quantities = new Dictionary<string, int>(quantities);
			return state;
		}
	}

	// What the player owns: item or product id -> quantity.
	public class InventoryStateModel : StateModel<InventoryStateData>
	{
		public bool HasItem(string id)
		{
			int q;
			return _data.quantities.TryGetValue(id, out q) && q > 0;
		}

		public void SetQuantity(string id, int quantity)
		{
			_data.quantities[id] = quantity;
			Save();
		}
	}

	public enum GameElementType { Item }

	public class GameElementData
	{
		public string key;

		public GameElementData(GameElementType type, string key, int value = 0)
		{
			this.key = key;
		}
	}

	public enum RewardType { }

	public enum DelayType { }

	public class RewardConfigData : ICloneable
	{
		public string id;
		public RewardType rewardType;
		public List<GameElementData> restrictions = new List<GameElementData>();
		public List<int> delays = new List<int>();
		public DelayType delayType;

		public string GetId()
		{
			return id;
		}

		public object Clone()
		{
			RewardConfigData c = (RewardConfigData)MemberwiseClone();
			c.restrictions = new List<GameElementData>(restrictions);
			c.delays = new List<int>(delays);
			return c;
		}
	}

	// The reward items that RewardConfigModel refers to; nothing here reads it yet.
	public class RewardItemConfigModel
	{
	}
}
