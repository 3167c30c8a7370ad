/// <summary>
/// Deserialized record holding a numeric id, a code and description text.
/// </summary>
[System.Serializable]
public class tipoMatricula
{
	public tipoMatricula()
	{
	}
	
	public int id { get; set; }
	public string codigoTipoMatricula { get; set; }
	public string descripcionTipoMatricula { get; set; }
}
