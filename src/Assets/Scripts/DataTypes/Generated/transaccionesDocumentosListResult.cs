/// <summary>
/// Response envelope pairing an error code and message with a transaccionesDocumentosList of
/// document records.
/// </summary>
[System.Serializable]
public class transaccionesDocumentosListResult
{
	public transaccionesDocumentosListResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public transaccionesDocumentosList transaccionesDocumentos { get; set; }
}
