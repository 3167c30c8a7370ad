/*
 *	Filepath: Assets/Scripts/API/Models/especialidadesListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus an especialidadesList, which stays null rather than empty when
/// never set.
/// </summary>
[Serializable]
public class especialidadesListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public especialidadesList especialidades { get; set; }
}
