/*
 * Declares callback signatures for API results, purchase identifiers and verification, user
 * accounts, versions, game init and user flags, plus keyboard text. Each takes one typed argument.
 */
using UnityEngine;

public delegate void APICallback(APIResponse response);
public delegate void CallbackGetPurchaseIdentifiers(GetPurchaseIdentifiersResponse response);
public delegate void CallbackGetUserAccount(GetUserAccountResponse response);
public delegate void CallbackGetVersionNumber(GetVersionResponse response);
public delegate void CallbackInitGame(InitResponse response);
public delegate void CallbackKeyboard(string text);
public delegate void CallbackSetUserFlag(SetUserFlagResponse response);
public delegate void CallbackVerifyPurchase(VerifyPurchaseResponse response);
