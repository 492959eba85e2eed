/*
 * Invoice kinds; the API receives them as integers, so member order fixes each value.
 */
namespace TeltaVel.Classes
{
    public enum TypeFacture
    {
        Facture,
        NoteDeCredit,
        ProForma,
        Devis,
        Honoraires
    }
}
