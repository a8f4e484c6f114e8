using System;

[Serializable]
public enum TargetPlatform
{
	AppStore,
	GooglePlay,
	Mobiroo,
	StoPIndie,
	Ouya,
	Gamestick,
	PC_Steam,
	PC_GOG,
	Amazon,
	Ikoid,
	AmazonConsole,
	WebGL,
	// Names some scripts read for the builds above.
	Win = PC_Steam,
	Windows = PC_Steam,
	iOS = AppStore,
	OUYA = Ouya
}
