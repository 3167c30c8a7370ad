/// <summary>
/// Response envelope pairing an error code and message with a tiposOrdenesList of records.
/// </summary>
[System.Serializable]
public class tiposOrdenesListResult
{
	public tiposOrdenesListResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tiposOrdenesList tiposOrdenes { get; set; }
}
