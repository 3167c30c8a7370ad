/*
 *	Filepath: Assets/Scripts/API/Models/obrasSocialesListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus an obrasSocialesList, which stays null rather than empty when
/// never set.
/// </summary>
[Serializable]
public class obrasSocialesListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public obrasSocialesList obrasSociales { get; set; }
}
