/*
 * Plain record of one table row: an integer id and eight string columns.
 */
using System;

public class HZiwuliuzhuExcel
{
    public int id;
    public String shiganzhi;
    public String point_id;
    public String kaixue;
    public String wushu;
    public String meridian_id;
    public String jingluo;
    public String ganzhijishi;
    public String point_color;
}
