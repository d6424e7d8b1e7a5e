/*
 * Common base for the cloud data models, giving them a DateUpdated timestamp and the separator
 * used in composite keys.
 */
using System;

namespace Welrinor.Dalmelix
{
    public class BaseModel
    {
        public const string DELIM = "|||||";

        public DateTime DateUpdated { get; set; }
    }
}
