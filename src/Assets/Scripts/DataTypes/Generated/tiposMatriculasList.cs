/// <summary>
/// Named list of tipoMatricula records, so JSON arrays deserialize into it.
/// </summary>
[System.Serializable]
public class tiposMatriculasList: System.Collections.Generic.List<tipoMatricula>
{
	public tiposMatriculasList()
	{
	}
}
