/*
 *	Filepath: Assets/Scripts/API/Models/prestacionesListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus a prestacionesList, which stays null rather than empty when
/// never set.
/// </summary>
[Serializable]
public class prestacionesListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public prestacionesList prestaciones { get; set; }
}
