/*
 * Declares one lookup that returns the main Language.
 */
using DataLayer.Valvovan.Catalog;

namespace DataLayer.Valvovan.Repository
{
    public interface ILanguagesRepository
    {
        Language GetMainLanguage();        
    }
}
