/*
 * Declares an empty custom attribute with no members or usage restrictions.
 */
using System;

public class ReferenceCheckableAttribute : Attribute
{
}
