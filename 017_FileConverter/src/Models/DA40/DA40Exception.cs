/*
 * Base error for DA40 reading and writing; the message defaults to empty.
 */
using System;

namespace FileConverter.Models.DA40
{
    public class DA40Exception : Exception
    {
        public DA40Exception(string message = "") : base(message)
        {
        }
    }
}
