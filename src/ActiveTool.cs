public enum ActiveTool
{
	kNoTool = 0,
	kComb = 1,
	kCurl = 2,
	kStraighten = 3,
	kFrizz = 4,
	kBlowDry = 5,
	kCut = 6,
	kShampoo = 7,
	kGrow = 8,
	kShave = 9,
	kCamera = 10,
	kTowel = 11,
	kColor = 12,
	kShower = 13,
	kRazor = 14
}
