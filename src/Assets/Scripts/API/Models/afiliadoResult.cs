/*
 *	Filepath: Assets/Scripts/API/Models/afiliadoResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Wraps one afiliado with ErrorCode and ErrorMessage; members never set stay 0 and null.
/// </summary>
[Serializable]
public class afiliadoResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public afiliado afiliado { get; set; }
}
