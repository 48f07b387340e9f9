/*
 * Response whose data payload is a sequence of ApplicationVersioning entries, plus the inherited
 * errors.
 */
using System.Collections.Generic;

namespace Com.Braroren.VersioningLibrary.DataTransfer
{
    public class ApplicationVersioningResponse : BaseResponse<IEnumerable<ApplicationVersioning>>
    {
    }
}
