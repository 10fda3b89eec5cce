/*
 * The protocol the game shares with its Photon server: operation codes and the byte keys of each
 * operation's parameters and returned values. Every key enum starts with GameCenter = 0, the
 * consumer the operation is about, so a request keyed with another operation's GameCenter (as
 * PhotonClient.OpGetBattlefield does) still reads the same.
 */
namespace StriveServer.Operations
{
    /// <summary>Operation codes sent through PhotonPeer.OpCustom.</summary>
    public enum ClientOpCode : byte
    {
        CreateConsumer = 1,
        UpdateConsumer,
        GetConsumer,
        UpdateConsumerbehavior,
        GetConsumerbehavior,
        UpdateGameinteractive,
        GetGameinteractive,
        UpdateCharacterinfo,
        GetCharacterinfo,
        UpdateBattlefield,
        GetBattlefield,
    }

    /// <summary>The same operations with the same values, plus UnKown (none) for the test UI.</summary>
    public enum OperationCodes : byte
    {
        UnKown = 0,
        CreateConsumer,
        UpdateConsumer,
        GetConsumer,
        UpdateConsumerbehavior,
        GetConsumerbehavior,
        UpdateGameinteractive,
        GetGameinteractive,
        UpdateCharacterinfo,
        GetCharacterinfo,
        UpdateBattlefield,
        GetBattlefield,
    }

    public enum CreateConsumerMessage : byte { GameCenter = 0, FacebookEmail, TwitterEmail, AliasName }

    public enum UpdateConsumerMessage : byte { GameCenter = 0, FacebookEmail, TwitterEmail }

    public enum GetConsumerMessage : byte { GameCenter = 0, AliasName }

    public enum UpdateConsumerBehaviorMessage : byte { GameCenter = 0, AddCountMoney }

    public enum GetConsumerBehaviorMessage : byte { GameCenter = 0, RatingCount }

    public enum UpdateGameinteractiveMessage : byte
    {
        GameCenter = 0, PlayerName, AddSummonCoin, AddExpP1, AddExpP2, AddExpP3, AddExpP4, AddLevealType
    }

    public enum GetGameinteractiveMessage : byte
    {
        GameCenter = 0, RatingCount, CostMoneyCount,
        Character1Exp, Character2Exp, Character3Exp, Character4Exp,
        Level1World, Level2World, Level3World, Level4World, Level5World
    }

    public enum UpdateCharacterinfoMessage : byte
    {
        GameCenter = 0, CharacterType,
        CharacterEquip1, CharacterEquip2, CharacterEquip3, CharacterEquip4, CharacterEquip5, CharacterLevel
    }

    public enum GetCharacterinfoMessage : byte
    {
        GameCenter = 0, CharacterType,
        CharacterEquip1, CharacterEquip2, CharacterEquip3, CharacterEquip4, CharacterEquip5, CharacterLevel
    }

    public enum UpdateBattlefieldMessage : byte { GameCenter = 0, AiType }

    public enum GetBattlefieldMessage : byte { GameCenter = 0, AiType }
}
