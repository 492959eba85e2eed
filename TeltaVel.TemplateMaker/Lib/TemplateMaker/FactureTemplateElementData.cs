/*
 * A plain rectangle of integer height, left, top and width values.
 */
namespace TeltaVel.Lib.TemplateMaker
{
    public  class FactureTemplateElementData
    {
        public int height { get; set; }
        public int left { get; set; }
        public int top { get; set; } 
        public int width { get; set; }
    }
}
