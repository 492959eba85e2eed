namespace TeltaVel.Classes
{
    /// <summary>
    /// A VAT number as it was typed. ToString gives it back, empty when there is none.
    /// </summary>
    public class TVA
    {
        public string NumTVA { get; }

        public TVA(string numTVA)
        {
            NumTVA = numTVA;
        }

        public override string ToString()
        {
            return NumTVA ?? "";
        }
    }
}
