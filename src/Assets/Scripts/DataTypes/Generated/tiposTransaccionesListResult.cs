/// <summary>
/// Response envelope pairing an error code and message with a tiposTransaccionesList of transaction
/// type records.
/// </summary>
[System.Serializable]
public class tiposTransaccionesListResult
{
	public tiposTransaccionesListResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tiposTransaccionesList tiposTransacciones { get; set; }
}
