// Stand-in for the product-data server's type library (Compass2000Server): the two enums that
// the dialogs use. The real server is not rebuilt; see CompassServer.cs.
namespace Compass2000Server
{
	/// <summary>Which button closed a QuestionDialog.</summary>
	public enum UI_ASKQ_ENUM
	{
		ASKQ_First,
		ASKQ_Second,
		ASKQ_Third,
		ASKQ_Close
	}

	/// <summary>What a FileDialog uploads. UI_FILE_OPEN_ZIP is the other name of UFDF_FILE_INPUT_ZIP.</summary>
	public enum UI_FILE_DIALOG_FLAG
	{
		UFDF_DATA_FILE_INPUT,
		UFDF_DATA_FILE_INPUT_INVISIBLE,
		UFDF_FILE_INPUT_ZIP,
		UFDF_TRANSLATION_CONFIGURATION_INPUT,
		UI_FILE_OPEN_ZIP = UFDF_FILE_INPUT_ZIP
	}
}
