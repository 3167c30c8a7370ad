/// <summary>
/// Response envelope pairing an error code and message with one tipoLogin.
/// </summary>
[System.Serializable]
public class tipoLoginResult
{
	public tipoLoginResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tipoLogin tipoLogin { get; set; }
}
