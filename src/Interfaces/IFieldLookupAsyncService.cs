/*
 * Declares a Begin/End asynchronous pair for looking up a field from a search string and a
 * security string; EndGetField takes the IAsyncResult from BeginGetField.
 */
using System;

namespace Talrotro.FunctionBuilder.Metadata.Interfaces
{
    public interface IFieldLookupAsyncService
    {
        IAsyncResult BeginGetField(string searchString, string securityString);
        string EndGetField(IAsyncResult asyncResult);
    }
}
