/*
 * Defines an exception type that carries only a message, passed to the base Exception.
 */
using System;
using UnityEngine;

namespace SYNEVO
{
    public class SYNEVOException:Exception 
    {
        public SYNEVOException(string msg)
            :base(msg)
        {

        }
    }

}
