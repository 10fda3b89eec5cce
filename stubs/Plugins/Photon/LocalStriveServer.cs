// Plain in-process stand-in of the game's Photon server application ("Strive"), which can't be had.
// It keeps the test client's tables in memory for the life of the process (consumer info, consumer
// behavior, game interactive, character info, battlefield) and answers each operation of
// StriveServer.Operations with a RequestResult and the returned values that PhotonClient reads.
// Every table but the consumers' needs the consumer to exist; a read of a row never written is
// "no exist". No socket, no database.
using System;
using System.Collections;
using System.Collections.Generic;
using StriveServer.Operations;

/// <summary>
/// Handle passes each request to Run, which reads the caller's key from entry 0 and checks it
/// against consumers; the operation then changes one in-memory dictionary or copies a stored row
/// into result. An exception thrown on the way, such as a missing int parameter failing its cast,
/// becomes RequestResult.Expection. Behavior counts, interactive money, experience and world plays
/// add up across updates, while emails, player name, character rows and AI type are replaced.
/// </summary>
class LocalStriveServer
{
	internal static readonly LocalStriveServer Instance = new LocalStriveServer();

	class Consumer { public string alias, facebook, twitter; }
	class Gameinteractive
	{
		public string playerName;
		public int records, money;
		public int[] exp = new int[4];
		public int[] worlds = new int[5];
	}

	Dictionary<string, Consumer> consumers = new Dictionary<string, Consumer>();
	Dictionary<string, int> behaviors = new Dictionary<string, int>();
	Dictionary<string, Gameinteractive> gameinteractives = new Dictionary<string, Gameinteractive>();
	Dictionary<string, Hashtable> characters = new Dictionary<string, Hashtable>();
	Dictionary<string, int> battlefields = new Dictionary<string, int>();

	/// <summary>Runs one operation; fills result with the returned values and gives the RequestResult.</summary>
	internal int Handle(byte opCode, Hashtable p, Hashtable result)
	{
		try
		{
			return (int)Run((ClientOpCode)opCode, p, result);
		}
		catch (Exception)
		{
			return (int)RequestResult.Expection;
		}
	}

	RequestResult Run(ClientOpCode op, Hashtable p, Hashtable result)
	{
		if (!Enum.IsDefined(typeof(ClientOpCode), op)) return RequestResult.Unkown;
		string gameCenter = (string)p[(byte)0];		// GameCenter is key 0 in every message
		bool known = consumers.ContainsKey(gameCenter);
		switch (op)
		{
		case ClientOpCode.CreateConsumer:
			if (known) return RequestResult.CreateConsumeIsExist;
			consumers[gameCenter] = new Consumer {
				alias = (string)p[(byte)CreateConsumerMessage.AliasName],
				facebook = (string)p[(byte)CreateConsumerMessage.FacebookEmail],
				twitter = (string)p[(byte)CreateConsumerMessage.TwitterEmail] };
			return RequestResult.CreateConsumeOk;
		case ClientOpCode.UpdateConsumer:
			if (!known) return RequestResult.UpdateConsumeIsNoExist;
			consumers[gameCenter].facebook = (string)p[(byte)UpdateConsumerMessage.FacebookEmail];
			consumers[gameCenter].twitter = (string)p[(byte)UpdateConsumerMessage.TwitterEmail];
			return RequestResult.UpdateConsumeOk;
		case ClientOpCode.GetConsumer:
			if (!known) return RequestResult.GetConsumeIsNoExist;
			result[(byte)GetConsumerMessage.GameCenter] = gameCenter;
			result[(byte)GetConsumerMessage.AliasName] = consumers[gameCenter].alias;
			return RequestResult.GetConsumeInfoOk;

		case ClientOpCode.UpdateConsumerbehavior:
			if (!known) return RequestResult.UpdateConsumeBehaviorIsNoExist;
			int count;
			behaviors.TryGetValue(gameCenter, out count);
			behaviors[gameCenter] = count + (int)p[(byte)UpdateConsumerBehaviorMessage.AddCountMoney];
			return RequestResult.UpdateConsumeBehaviorOk;
		case ClientOpCode.GetConsumerbehavior:
			if (!behaviors.ContainsKey(gameCenter)) return RequestResult.GetConsumeBehaviorIsNoExist;
			result[(byte)GetConsumerBehaviorMessage.RatingCount] = behaviors[gameCenter];
			return RequestResult.GetConsumeBehaviorOk;

		case ClientOpCode.UpdateGameinteractive:
			if (!known) return RequestResult.UpdateGameinteractiveIsNoExist;
			Gameinteractive g;
			if (!gameinteractives.TryGetValue(gameCenter, out g)) gameinteractives[gameCenter] = g = new Gameinteractive();
			g.playerName = (string)p[(byte)UpdateGameinteractiveMessage.PlayerName];
			g.records++;
			g.money += (int)p[(byte)UpdateGameinteractiveMessage.AddSummonCoin];
			for (int i = 0; i < 4; i++)
				g.exp[i] += (int)p[(byte)((int)UpdateGameinteractiveMessage.AddExpP1 + i)];
			int world = (int)p[(byte)UpdateGameinteractiveMessage.AddLevealType];
			if (world >= 0 && world < 5) g.worlds[world]++;
			return RequestResult.UpdateGameinteractiveOk;
		case ClientOpCode.GetGameinteractive:
			if (!gameinteractives.TryGetValue(gameCenter, out g)) return RequestResult.GetGameinteractiveIsNoExist;
			result[(byte)GetGameinteractiveMessage.RatingCount] = g.records;
			result[(byte)GetGameinteractiveMessage.CostMoneyCount] = g.money;
			for (int i = 0; i < 4; i++)
				result[(byte)((int)GetGameinteractiveMessage.Character1Exp + i)] = g.exp[i];
			for (int i = 0; i < 5; i++)
				result[(byte)((int)GetGameinteractiveMessage.Level1World + i)] = g.worlds[i];
			return RequestResult.GetGameinteractiveOk;

		case ClientOpCode.UpdateCharacterinfo:
			int type = (int)p[(byte)UpdateCharacterinfoMessage.CharacterType];
			if (type < 0 || type > 3) return RequestResult.ParamError;
			if (!known) return RequestResult.UpdateCharacterInfoIsNoExist;
			Hashtable row = new Hashtable();
			for (byte k = (byte)UpdateCharacterinfoMessage.CharacterEquip1; k <= (byte)UpdateCharacterinfoMessage.CharacterLevel; k++)
				row[k] = p[k];
			// One row per consumer and character type 0 to 3, keyed "gameCenter/type"; each update
			// replaces the whole row.
			characters[gameCenter + "/" + type] = row;
			return RequestResult.UpdateCharacterInfoIsOk;
		case ClientOpCode.GetCharacterinfo:
			type = (int)p[(byte)GetCharacterinfoMessage.CharacterType];
			if (type < 0 || type > 3) return RequestResult.ParamError;
			if (!characters.TryGetValue(gameCenter + "/" + type, out row)) return RequestResult.GetCharacterInfoIsNoExist;
			foreach (DictionaryEntry e in row) result[e.Key] = e.Value;	// the Get keys equal the Update keys
			result[(byte)GetCharacterinfoMessage.GameCenter] = gameCenter;
			return RequestResult.GetCharacterInfoIsOk;

		case ClientOpCode.UpdateBattlefield:
			if (!known) return RequestResult.UpdateBattlefieldIsNoExist;
			battlefields[gameCenter] = (int)p[(byte)UpdateBattlefieldMessage.AiType];
			return RequestResult.UpdateBattlefieldIsOk;
		case ClientOpCode.GetBattlefield:
			if (!battlefields.ContainsKey(gameCenter)) return RequestResult.GetBattlefieldIsNoExist;
			result[(byte)GetBattlefieldMessage.AiType] = battlefields[gameCenter];
			return RequestResult.GetBattlefieldIsOk;
		}
		return RequestResult.Unkown;
	}
}
