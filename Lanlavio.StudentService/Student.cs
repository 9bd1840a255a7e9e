/*
 * Exposes the inherited StudentBase data-access methods through IStudent and allows ASP.NET
 * compatibility hosting.
 */
using System.ServiceModel.Activation;
using Lanlavio.Interface;

namespace Lanlavio.StudentService
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class Student : StudentBase, IStudent
    {
        
    }
}
