/*
 * Declares notifications built from a title and text, optionally with a summary.
 */
using System;

namespace PriviRex.Services
{
    public interface IPushNotification
    {
        void SendNotification(String title, String text);
        void SendNotification(String title, String text, String summary);
    }
}
