/*
 * Declares a lookup that maps a file name to a string.
 */
using System;
namespace PriviRex.Services
{
    public interface IAssetsManager
    {
        String Get(String fileName);
    }
}
