using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AutenticacionTests : Prueba
{
    [Fact]
    public void Cada_rol_recibe_su_menu_y_su_nombre()
    {
        Ingresar("sanmartin");
        Assert.Equal("CLINICA SAN MARTIN", Texto("menuPanel/txtUserName"));
        Assert.True(Visible("menuPanel/mnuFull"));
        Assert.False(Visible("Login"));
    }
}
