/// <summary>
/// Result code of a game-server operation, the returnCode of PhotonClient.OperationResult.
/// Shared with the server; the spellings are the protocol's own.
/// </summary>
public enum RequestResult
{
    Unkown = 0,         // the server doesn't know the operation
    DbErroe,            // the database failed
    Expection,          // the operation threw (missing or mistyped parameter)
    ParamError,         // a parameter is out of range

    CreateConsumeOk,
    CreateConsumeIsExist,
    UpdateConsumeOk,
    UpdateConsumeIsNoExist,
    GetConsumeInfoOk,
    GetConsumeIsNoExist,

    UpdateConsumeBehaviorOk,
    UpdateConsumeBehaviorIsNoExist,
    GetConsumeBehaviorOk,
    GetConsumeBehaviorIsNoExist,

    UpdateGameinteractiveOk,
    UpdateGameinteractiveIsNoExist,
    GetGameinteractiveOk,
    GetGameinteractiveIsNoExist,

    UpdateCharacterInfoIsOk,
    UpdateCharacterInfoIsNoExist,
    GetCharacterInfoIsOk,
    GetCharacterInfoIsNoExist,

    UpdateBattlefieldIsOk,
    UpdateBattlefieldIsNoExist,
    GetBattlefieldIsOk,
    GetBattlefieldIsNoExist,
}
