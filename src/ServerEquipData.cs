/*
 * Serializable equipment entry of one byte each: a type, plus a level and a status that both
 * default to 1.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class ServerEquipData
{
    public Byte m_equipType;
    public Byte m_level = 1;
    public Byte m_status = 1;
}
