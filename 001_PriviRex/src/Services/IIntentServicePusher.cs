/*
 * Declares a one-method contract that accepts a text string to push.
 */
using System;

namespace PriviRex.Services
{
    public interface IIntentServicePusher
    {
        void Push(String text);
    }
}
