/*
 *	Filepath: Assets/Scripts/API/Models/exportacionesListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus an exportacionesList, which stays null rather than empty when
/// never set.
/// </summary>
[Serializable]
public class exportacionesListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public exportacionesList exportaciones { get; set; }
}
