// The page controls' namespaces that the dialogs import; the dialogs use none of their controls.
namespace Autodesk.Productstream.Compass.Webserver.UI.Controls.Grid
{
}
