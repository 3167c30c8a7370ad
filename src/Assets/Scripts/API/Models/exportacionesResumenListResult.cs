/*
 *	Filepath: Assets/Scripts/API/Models/exportacionesResumenListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus an exportacionesResumenList of obraSocial and cantidad pairs,
/// which stays null when never set.
/// </summary>
[Serializable]
public class exportacionesResumenListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public exportacionesResumenList exportacionesResumen { get; set; }
}
