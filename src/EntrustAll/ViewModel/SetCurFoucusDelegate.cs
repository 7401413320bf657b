/*
 * Declares a callback type that takes one string argument named type.
 */
namespace EntrustAll.ViewModel
{
    public delegate void SetCurFoucusDelegate(string type);
}
