/*
 * Loads a rank-indexed weight table from a server text asset and draws a random hero from it. init
 * turns each non-comment line into one row of integers, and rows are kept in file order, so row k
 * belongs to player rank k+1. randomHero reloads the table whenever the requested type differs
 * from the one loaded, then picks the row for the player's rank, clamped into the table. It walks
 * that row, subtracting each weight from a roll in 0..999, until the roll falls within one; the
 * column index then encodes both the hero and its level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
public class GachaTableCtrl{
    const int TOTAL_HERO = 10;
    const int TOTAL_TYPE = 25;
    const int TOTAL_HERO_POP = 250;
	public const int HEROMAXLVL	= 10;

	const int GOLDLVL = 5;
	
	public static GachaTableCtrl inst = null;
	private List< int[] > pct = new List<int[]>();
	public int table_type = -1;
	
	public void init(int type)
	{
		TextAsset asset;
		if(type == 1)
		{
			asset = ServerControl.GetServerTextAsset( "premium_gacha_table", "data/"+"premium_gacha_table");
		}
		else
		{
			asset = ServerControl.GetServerTextAsset( "gacha_table", "data/"+"gacha_table");
		}
		// A missing asset is only logged, and the next line then dereferences it.
		if(asset == null)
		{
			Debug.Log ("asset is null");
		}
        StringReader r = new StringReader(asset.text);
		pct.Clear();
        string t;
		int i = 0;

        while(true)// read every line
        {               
            t = r.ReadLine();
            
            // Parsing stops at the first empty line, so any rows after a blank line are never
            // loaded.
            if( t == null || t.Length <= 0)
            {
                break;
            }
            else if(t[0] == '#')
            {
                continue;
            }
			string[] parts = t.Split(",".ToCharArray());
			if(parts == null)
			{
				Debug.Log ("parts is null " + i);
			}
            int[] normals = new int[parts.Length];
            for(int j=0; j < parts.Length; j++)
            {
				if(parts[j] == null)
				{
					Debug.Log ("parts is null " + j);
				}
                normals[j] = (int.Parse(parts[j]));
            }
			pct.Add(normals);

			i++;
        }
		table_type = type;
    }
	
	//HERO
	public HeroUnit randomHero(int type)
	{
		if(table_type != type)
		{
			init (type);
		}
		HeroUnit mu = new HeroUnit();
		
		// The draw uses cumulative subtraction: with weights [300, 500, 200] and a roll of 650,
		// 650 is not within 300, so it drops to 350, which is within 500, and column 1 wins.
		int n = Random.Range(0, 1000);
		int r = UserDataCtrl.player_rank - 1;
		if(r < 0)
		{
			r = 0;
		}
		if(r >= pct.Count)
		{
			r = pct.Count - 1;
		}
		int[] arr = pct[r];
		for(int i=0; i < arr.Length; i++)
		{
			if(n <= arr[i])
			{
				// Each 25 columns form one group, and each group covers three base heroes with ten
				// levels apiece. For example, i=37 gives div 1 and rem 12, so data_idx is 1*3+1=4
				// and level is 12%10=2.
				int div = i / TOTAL_TYPE;
				int rem = i % TOTAL_TYPE;
				int n2 = rem / 10;


				mu.data_idx = div*3 + n2;
				mu.level = rem % 10;
				
				mu.amount = 1;
				if(UserDataCtrl.player_rank <= 3) //first 3 tutorial gachas are GENKI
				{
					mu.cMotivation = MOTIVATION.GENKI;
				}
				else
				{
					// After the first three ranks, the motivation is cast from 3 or 2 with equal
					// odds.
					mu.cMotivation = (MOTIVATION)(Random.Range(0,100) >= 50 ? 3 : 2);
				}

				mu.update();
				break;
			}
			n -= arr[i];
		}
		return mu;
	}
}
