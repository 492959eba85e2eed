/*
 * Carries only a mapping name, with no position or style fields.
 */
namespace TeltaVel.Lib.TemplateMaker
{
    public class FactureTemplateElementDesignTemp
    {
        
        public string mapping { get; set; }
    }
}
