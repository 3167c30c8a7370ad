/// <summary>
/// Response envelope with error code, message and a tipoLoginList payload.
/// </summary>
[System.Serializable]
public class tipoLoginListResult
{
	public tipoLoginListResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tipoLoginList tipoLogin { get; set; }
}
