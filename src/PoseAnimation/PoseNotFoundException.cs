/*
 * Carries no message or data; its type alone signals the failure.
 */
using System;

namespace PoseAnimation
{
    public class PoseNotFoundException : Exception
    {
        public PoseNotFoundException() : base()
        {

        }
    }
}
