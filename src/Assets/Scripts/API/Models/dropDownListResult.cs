/*
 *	Filepath: Assets/Scripts/API/Models/dropDownListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus the dropDownList, exposed under the name opciones; it stays null
/// when never assigned.
/// </summary>
[Serializable]
public class dropDownListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public dropDownList opciones { get; set; }
}
