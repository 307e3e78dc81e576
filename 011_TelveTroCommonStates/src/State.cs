/*
 * Holds one list entry: a postal code, a display name and a kind. All three are set once in the
 * constructor and are only readable afterwards.
 */
using System;

using TelveTro.Common;

namespace TelveTro.Common.States
{
    public class State
    {
        readonly string postalCode;
        readonly string name;
        readonly StateType type;
        
        public string PostalCode {
            get { return postalCode; }
        }
        
        public string Name {
            get { return name; }
        }
        
        public StateType Type {
            get { return type; }
        }
        
        /// <summary>
        /// Values are stored exactly as passed. Null or empty strings are not rejected.
        /// </summary>
        public State(string postalCode, string stateName, StateType type) {
            this.postalCode = postalCode;
            this.name = stateName;
            this.type = type;
        }
    }
}
