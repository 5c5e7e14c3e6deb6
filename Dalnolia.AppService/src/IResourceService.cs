/*
 * Declares one lookup that takes a resource string and returns a string.
 */
using System;

namespace Dalnolia.AppService
{
    public interface IResourceService
    {
        String GetResource(String resource);
    }
}
