/*
 * Commands for token and login operations, numbered 0 to 19 so that a command can be carried as
 * its number.
 */
namespace QuameLor.Core.eToken {
	public enum eTokenCommand {
		AddLogin = 0,
		UpdateLogin = 1,
		RemoveLogin = 2,
		GetVersion = 3,
		IsConnected = 4,
		Import = 5,
		ImportAndDisplay = 6,
		ImportSuccessful = 7,
		LogIn = 8,
		LogInEx = 9,
		LoginFailed = 10,
		LoginSuccessful = 11,
		LogOut = 12,
		SwitchUser = 13,
		HasLogin = 14,
		LoadPinCache = 15,
		SavePinCache = 16,
		GetLoginIDIntersection = 17,
		Open = 18,
		Handshake = 19,
	}
}
