/*
 * How a panel looks: the UI sprites of its border and background, the colours of its title and
 * text, and how its text is rendered, with the time a text effect takes.
 */
using DALROVIK.Util;

namespace DALROVIK.Console.Panels
{
    public class DALROVIKPanelStyle
    {
        public string BorderSprite { get; private set; }
        public string BackgroundSprite { get; private set; }
        public DALROVIKColor TitleColor { get; private set; }
        public DALROVIKColor TextColor { get; private set; }
        public DALROVIKRenderTextStyle TextStyle { get; private set; }
        public float TextRenderTime { get; private set; }

        public DALROVIKPanelStyle(string borderName, string backName, DALROVIKColor forceBG, DALROVIKColor forceFore, DALROVIKRenderTextStyle titleStyle, float animSpeed)
        {
            BorderSprite = borderName;
            BackgroundSprite = backName;
            TitleColor = forceBG;
            TextColor = forceFore;
            TextStyle = titleStyle;
            TextRenderTime = animSpeed;
        }
    }
}
