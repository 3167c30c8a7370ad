/// <summary>
/// Response envelope pairing an error code and message with a tiposLoginList.
/// </summary>
[System.Serializable]
public class tiposLoginListResult
{
	public tiposLoginListResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tiposLoginList tiposLogin { get; set; }
}
