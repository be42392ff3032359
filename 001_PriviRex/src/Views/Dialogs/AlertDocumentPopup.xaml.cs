/*
 * Declares a delegate for delete events that carries a Document as its argument.
 */
using DTO;
using System;

namespace PriviRex.Views.Dialogs
{
    public delegate void OnDeleteEventDelegate(Object sender, Document args);
}
