/// <summary>
/// Response envelope pairing an error code and message with one tipoMatricula.
/// </summary>
[System.Serializable]
public class tipoMatriculaResult
{
	public tipoMatriculaResult()
	{
	}
	
	public int ErrorCode { get; set; }
	public string ErrorMessage { get; set; }
	public tipoMatricula tipoMatricula { get; set; }
}
