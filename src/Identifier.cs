using System;
using UnityEngine;

//using to give a enum a introppable name
public class Identifier : Attribute
{
    public readonly string identifier;

    public Identifier(string identifier)
    {
        this.identifier = identifier;
    }
};
