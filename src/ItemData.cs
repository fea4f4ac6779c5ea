/*
 * Plain serializable record of one item (id, pos, level, quality, float attributes); XmlSerializer
 * needs the empty constructor to rebuild it when loading.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
  
[Serializable]
public class ItemData
{    
	public int id;
    public int pos;
	public int level;
	public float quality;
    public List<float> attributes;
    
    public ItemData() {}
    
    public ItemData (int i, int p, int l, float q, List<float> a) {
            this.id = i;
            this.pos = p;
            this.level = l;
            this.quality = q;
            this.attributes = a;
    }
}
