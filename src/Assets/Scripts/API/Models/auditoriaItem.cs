/*
 *	Filepath: Assets/Scripts/API/Models/auditoriaItem.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Nests login and estadoTransaccion objects but keeps idTransaccion a bare int; fecha and hora are
/// separate strings that are not parsed.
/// </summary>
[Serializable]
public class auditoriaItem
{
    public int id{ get; set; }
    public login login { get; set; }
    public int idTransaccion { get; set; }
    public estadoTransaccion estadoTransaccion { get; set; }
    public string fecha { get; set; }
    public string hora { get; set; }
}
