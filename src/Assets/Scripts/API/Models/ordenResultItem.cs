/*
 *	Filepath: Assets/Scripts/API/Models/ordenResultItem.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Result line that nests the full prestacion and carries its own estadoTransaccion and
/// mensajeSistema, so each line has a separate state and message.
/// </summary>
[Serializable]
public class ordenResultItem
{
    public int nroItem { get; set; }
    public prestacion prestacion { get; set; }
    public int cantidad { get; set; }
    public float arancel { get; set; }
    public estadoTransaccion estadoTransaccion { get; set; }
    public string mensajeSistema { get; set; }
}
